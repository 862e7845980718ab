/*
 * Reads department data for dropdowns and manager lookups, querying the context's Departments set
 * directly while inheriting the generic reads for Department. Both queries skip closed
 * departments, and disposing the repository disposes the context it was given.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.IRepositories;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.Repositories;

public class DepartmentRepo : GenericReadRepository<Department>, IDepartmentRepo
{
    private TelleTorContext _context;

    #region initialization

    public DepartmentRepo(TelleTorContext context) : base(context)
    {
        _context = context;
    }

    #endregion

    #region Dispose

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

    #endregion

    #region APIS

    /// <summary>
    /// Returns the manager code of the first open department with this code. A null or empty code
    /// drops the code filter, so the manager of whichever open department comes first is returned.
    /// Null comes back when nothing matches.
    /// </summary>
    public int? GetDepartmentMangetCode(string departmentCode)
    {
        return _context.Departments
            .Where(p => p.Closed == false)
            .Where(p => string.IsNullOrEmpty(departmentCode) || p.DepartmentCode == departmentCode)
            .Select(s => s.ManagerCode)
            .FirstOrDefault();
    }

    /// <summary>
    /// Lists open departments whose division either has no mandatory location or requires this
    /// location, optionally narrowed to one division.
    /// </summary>
    public List<DepartmentListDto> GetDepartments(byte locationCode, DropDownTextKinds textKind, string? divisionCode = null)
    {
        var query = _context.Departments.Where(p => p.Closed == false)
            .Where(p => p.Division.MandatoryLocation == null || p.Division.MandatoryLocation == locationCode)
            .Where(p => string.IsNullOrEmpty(divisionCode) || p.DivisionCode == divisionCode);

        // ArabicName keeps the bare names; any other kind prefixes the code, so code D01 named
        // Sales becomes "D01 - Sales".
        return textKind == DropDownTextKinds.ArabicName
            ? query.Select(s => new DepartmentListDto
            {
                DepartmentCode = s.DepartmentCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name
            }).ToList()
            : query.Select(s => new DepartmentListDto
            {
                DepartmentCode = s.DepartmentCode,
                Name = s.DepartmentCode + " - " + s.Name,
                Arabic_Name = s.DepartmentCode + " - " + s.Arabic_Name
            }).ToList();
    }


    #endregion
}
