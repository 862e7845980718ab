/*
 * Stages adds, edits and removals for any entity type in the context's change tracker. Nothing
 * reaches the database until the context saves its changes.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.IRepositories;
using SharedKernel.Global;
using DALTATO.Exceptions;

namespace DAL.TelleTor.Repositories;

public class GenericRepo<T> : IGenericRepo<T> where T : class
{
    private readonly TelleTorContext _context;

    public GenericRepo(TelleTorContext context)
    {
        _context = context;
    }

    public void Add(T entity)
    {
        _context.Set<T>().Add(entity);
    }

    public void AddRange(IEnumerable<T> entities)
    {
        _context.Set<T>().AddRange(entities);
    }

    /// <summary>
    /// Loads the tracked row through GetById, so a missing id throws. It then copies the incoming
    /// entity's property values onto that row.
    /// </summary>
    public void Edit(int id, T entity)
    {
        var existingEntity = GetById(id);
        _context.Entry(existingEntity).CurrentValues.SetValues(entity);
    }

    public IReadOnlyList<T> GetAll()
    {
        // Loads the whole table into memory.
        return _context.Set<T>().ToList();
    }

    public IQueryable<T> GetAllQueryable()
    {
        return _context.Set<T>().AsQueryable();
    }

    public T GetById(int id)
    {
        var entity = _context.Set<T>().Find(id);

        // The message text follows the current application language.
        if (entity == null)
            throw new CustomException(AppConfiguration.CurrentLanguage == Languages.Arabic
                ? "البيانات غير موجودة"
                : "Data Does Not Exist");

        return entity;
    }

    public void Remove(T entity)
    {
        _context.Set<T>().Remove(entity);
    }

    public void RemoveRange(IEnumerable<T> entities)
    {
        _context.Set<T>().RemoveRange(entities);
    }
}
