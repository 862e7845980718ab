/*
 * Serves create, read, update, delete, search and list endpoints for track records (AC_TrackDto)
 * through IACTrackAppService. Write actions set LogData before calling the service, and reads pass
 * their parameters straight through. Two lookups by id exist: Get and GetTrackById call different
 * service methods and carry different permission codes.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using DAL.TelleTor;
using BLL.TelleTor.IAppService;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class AcTrackController : DALTATOControllerBaseController
{
    private readonly IACTrackAppService _appService;

    public AcTrackController(IACTrackAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
    {
        _appService = appService;
    }

    [DALTATOPermissionAction(new[] { 2080 })]
    [HttpGet("{id}")]
    public async Task<IActionResult> Get(int id)
    {
        try
        {
            // The route id goes to GetById, and whatever the service returns, including null, is
            // wrapped by GetOk.
            AC_TrackDto item = _appService.GetById(id);

            return GetOk(item);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2082, 2079 })]
    [HttpPost]
    public async Task<IActionResult> Post([FromBody] AC_TrackDto model)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The one-argument Save is the create path, and its int result is returned unchanged.
            int result = _appService.Save(model);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2082, 2080 })]
    [HttpPut("{id}")]
    public async Task<IActionResult> Put([FromBody] AC_TrackDto model, int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The route id is given to the two-argument Save beside the body model, which makes
            // this the update path.
            int result = _appService.Save(model, id);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2081 })]
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
            // Only the id reaches the service, and no user or time is passed along.
            int result = _appService.Delete(id);

            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2078 })]
    [HttpPost("GetAllSearch")]
    public async Task<IActionResult> GetAllSearch(PagingRequest pagingRequest,
          int? TransactionTypeCode)
    {
        try
        {
            // TransactionTypeCode is nullable and arrives as null when the caller omits it.
            // Whether null means "no filter" is decided by GetAll in the service.
            var result = _appService.GetAll(pagingRequest
        , TransactionTypeCode);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2078 })]
    [HttpGet("GetTrackById/{id}")]
    public async Task<IActionResult> GetTrackById(int id)
    {
        try
        {
            // Unlike Get, this calls GetTrackById and carries the same permission code as
            // GetAllSearch rather than the one on Get.
            AC_TrackDto item = _appService.GetTrackById(id);

            return GetOk(item);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [HttpGet("GetAcTrackList")]
    public async Task<IActionResult> GetAcTrackList()
    {
        try
        {
            // The full list is returned with no paging or filter parameters.
            List<AC_TrackDto> result = _appService.GetAcTrackList();
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }
}
