/*
 * Answers employee queries over the context, and one list query also reads active HR statuses from
 * the branch database through Dapper. The constructor reads the location-mandatory setting once,
 * and the list query uses it to pick its location rule. Other lookups resolve managers by user
 * type and map between employee codes and security user codes.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.IRepositories;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.Entities;
using SharedKernel.TelleTor.Helper;
using DALTATO.Dapper;
using DALTATO.ExtensionMethods;

namespace DAL.TelleTor.Repositories;

public class EmployeeRepo : IEmployeeRepo<Employee>, IDisposable
{
    private TelleTorContext? _dbContext;
    private readonly bool _isLocationMandatory;


    #region initialize
    public EmployeeRepo(TelleTorContext context)
    {
        _dbContext = context;
        // Single throws when the key is missing or duplicated, so the repository cannot be built
        // without exactly one such row. Convert.ToBoolean accepts True or False in any case and
        // throws on other text.
        var configParameter = _dbContext.ConfigParameters.Single(p => p.ConfigKey == "LocationManadatory");
        _isLocationMandatory = Convert.ToBoolean(configParameter.ConfigValue);
    }
    #endregion initialize

    #region Dispose

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing) return;
        if (_dbContext == null) return;
        _dbContext.Dispose();
        _dbContext = null;
    }

    #endregion Dispose

    #region Apis

    /// <summary>
    /// Resigned employees are hidden unless the config flag allows them, using Active == 1 for EG
    /// and the active status list elsewhere. With location mandatory, a null LocationCode means any
    /// location; otherwise the employee's location must be one of the user's search locations.
    /// </summary>
    public List<int> GetEmployeesCodeList(EmployeeSearch employeeSearch, string country)
    {
        // Loaded into memory so that the later Contains becomes a SQL IN list.
        var statusList = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, "SELECT HRStatusCode FROM HRStatus WHERE HRActive = 1").ToList();

        var displayResignationEmployee = Convert.ToBoolean(_dbContext.ConfigParameters.Single(p => p.ConfigKey == "AttendDisplayResignationEmployee").ConfigValue);

        // && binds tighter than ||, so an employee qualifies by being in both the section list and
        // the user's employee list, or by being the searched EmpCode. That employee still passes
        // every later filter.
        return _dbContext.Employees
            .Where(p => employeeSearch.SectionCode.Contains(p.SectionCode) && employeeSearch.UserEmployees.Contains(p.EmployeeCode) || p.EmployeeCode == employeeSearch.EmpCode)
            .WhereIf(!displayResignationEmployee, p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode!.Value))
            .Where(p => _isLocationMandatory ? employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode.Value : employeeSearch.SrchUserLocations.Contains(p.LocationCode!.Value))
            .Where(p => string.IsNullOrEmpty(employeeSearch.SrchDivisionCode) || p.DivisionCode == employeeSearch.SrchDivisionCode)
            .WhereIf(employeeSearch.SrchGeneralTypeCode.HasValue, p => p.GeneralTypeCode == employeeSearch.SrchGeneralTypeCode)
            .Select(p => p.EmployeeCode)
            .ToList();
    }

    /// <summary>
    /// Finds the employee code that the user type points at, then returns that employee's security
    /// user code. An unmatched type leaves the code at 0, and any miss gives 0.
    /// </summary>
    public int GetUserIdByUserType(int employeeId, int userType, int? userId = null)
    {
        int? employeeTypeId = 0;
        switch (userType)
        {
            case (int)Utilities.UserType.AdminMgr: // Admin Manager
                employeeTypeId = _dbContext.Employees.Where(w => w.EmployeeCode == employeeId).Select(e => e.Section.ManagerCode).FirstOrDefault();
                break;
            case (int)Utilities.UserType.Manager: // Manager
                employeeTypeId = _dbContext.Employees.Where(w => w.EmployeeCode == employeeId).Select(e => e.EmployeesExtend.ManagerCode).FirstOrDefault();
                break;
            case (int)Utilities.UserType.DeptManager: // Department Manager                                       
                employeeTypeId = _dbContext.Employees.Where(w => w.EmployeeCode == employeeId).Select(e => e.Section.Department.ManagerCode).FirstOrDefault();
                break;
            case (int)Utilities.UserType.DivManager: // Division Manager
                employeeTypeId = _dbContext.Employees.Where(w => w.EmployeeCode == employeeId).Select(e => e.Section.Department.Division.ManagerCode).FirstOrDefault();
                break;
            case (int)Utilities.UserType.Employee: // Employee
                // This case ignores employeeId and uses the employee tied to userId.
                employeeTypeId = _dbContext.SecurityUsers.Where(w => w.SecurityUserCode == userId).Select(s => s.EmployeeCode).FirstOrDefault();
                break;
            default:
                break;
        }
        return _dbContext.SecurityUsers.Where(p => p.EmployeeCode == employeeTypeId).Select(a => a.SecurityUserCode).FirstOrDefault();
    }

    /// <summary>
    /// Returns an Employee holding only the projected fields, or null when no security user has
    /// that code.
    /// </summary>
    public Employee GetEmployeeByUserId(int? userId)
    {
        return (from employee in _dbContext.Employees
                join secUser in _dbContext.SecurityUsers on employee.EmployeeCode equals secUser.EmployeeCode
                where secUser.SecurityUserCode == userId
                select new Employee
                {
                    EmployeeCode = employee.EmployeeCode,
                    Name = employee.Name,
                    Arabic_Name = employee.Arabic_Name,
                    PositionCode = employee.PositionCode,
                    SectionCode = employee.SectionCode,
                    EMail = employee.EMail
                }).FirstOrDefault()!;
    }

    #endregion APis
}
