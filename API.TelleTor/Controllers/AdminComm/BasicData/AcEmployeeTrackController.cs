/*
 * Serves endpoints for employee track records through IEmployeeTrackAppService: listing by
 * employee, saving, deleting, searching, a yes-or-no check and a single-record lookup. POST and
 * PUT take the same AcEmployeeTrackSaveDto and make the same Save call. The controller therefore
 * draws no line between create and update, and that choice belongs to the service. Write actions
 * attach audit details to LogData before calling the service. Failures go through
 * DALTATOException.GetException.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using BLL.TelleTor.IAppService;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;
using DALTATO.ExtensionMethods.Paging;
using DAL.TelleTor;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class AcEmployeeTrackController : DALTATOControllerBaseController
{
    private readonly IEmployeeTrackAppService _appService;

    public AcEmployeeTrackController(
        IEmployeeTrackAppService appService,
        IConfiguration configuration,
        IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
    {
        _appService = appService;
    }

    [DALTATOPermissionAction(new[] { 2084 })]
    [HttpGet("GetByEmpId/{employeeId}")]
    public async Task<IActionResult> GetEmployeeTrack(int employeeId)
    {
        try
        {
            // This returns a list, so an employee with several tracks gets all of them. The
            // GetByEmpId route segment keeps this action apart from the POST overload with the
            // same method name further down.
            List<EmployeeTrackDto> item = _appService.GetByEmployeeId(employeeId);
            return GetOk(item);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2088, 2085 })]
    [HttpPost]
    public async Task<IActionResult> Post(AcEmployeeTrackSaveDto parametersForSave)
    {
        try
        {
            // LogData must be set before Save so the save is recorded with this request's caller
            // details.
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
            int result = _appService.Save(parametersForSave);

            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2088, 2086 })]
    [HttpPut]
    [DALTATOPermissionAction(new[] { 2088, 2086 })]
    public async Task<IActionResult> Put(AcEmployeeTrackSaveDto parametersForSave)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // This is the same call as in Post, so the HTTP verb only changes which permission
            // codes the caller must hold.
            int result = _appService.Save(parametersForSave);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2087 })]
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
            // Only the record id is passed to the service for deletion.
            int result = _appService.Delete(id);

            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2084 })]
    [HttpPost("GetAllSearch")]
    public async Task<IActionResult> GetAllSearch(AcEmployeeTrackSearchDto trackSearch)
    {
        try
        {
            // The search DTO is forwarded unchanged, and its filtering happens in the service.
            var result = _appService.GetAllSearch(trackSearch);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2084 })]
    [HttpPost("CheckEmployeesHaveTrack")]
    public async Task<IActionResult> CheckEmployeesHaveTrack(CheckEmployeesHaveTrackSearchDto searchDto)
    {
        try
        {
            // The answer is a single boolean that the service computes from the search DTO, not
            // the matching records themselves.
            bool result = _appService.CheckEmployeesHaveTrack(searchDto);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2084 })]
    [HttpPost("GetEmployeeTrack")]
    public async Task<IActionResult> GetEmployeeTrack(int employeeCode, int transactionTypeCode)
    {
        try
        {
            // employeeCode and transactionTypeCode are not in the route template, so they are
            // bound from request values other than the body. The result is the one
            // EmployeeTrackDto the service returns for that pair.
            EmployeeTrackDto result = _appService.GetEmployeeTrack(employeeCode, transactionTypeCode);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }
}
