/*
 * Reads locations, adding a lookup by a list of codes to the inherited generic reads, and disposes
 * the context it holds.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.IRepositories;
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.Repositories;

public class LocationRepo : GenericReadRepository<Location>, ILocationRepo
{
    private TelleTorContext _context;

    public LocationRepo(TelleTorContext context) : base(context)
    {
        _context = context;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing) return;
        if (_context == null) return;
        _context.Dispose();
        _context = null;
    }

    /// <summary>
    /// The list becomes a SQL IN filter. Codes with no row are skipped, and an empty list returns
    /// an empty result.
    /// </summary>
    public List<Location> GetListLocationsByIds(List<int> listlocationCode)
    {
        return _context.Location.Where(p => listlocationCode.Contains(p.LocationCode)).ToList();
    }
}
