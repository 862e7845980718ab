/*
 * Serves HTTP endpoints to read, create, update, delete and search authority delegation records,
 * and passes each call to IAuthorityDelegationAppService. Write actions stamp the acting user and
 * time from the base controller's ActionBy and ActionDate, plus a Hijri form from DateUtilities.
 * They also set an audit payload on the service's LogData before calling it. Reads forward their
 * input directly to the service. Results are wrapped by GetOk.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;
using SharedKernel.Global.Helper;
using DAL.TelleTor;
using BLL.TelleTor.IAppService;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class AcAuthorityDelegationController : DALTATOControllerBaseController
{
    private readonly IAuthorityDelegationAppService _appService;

    public AcAuthorityDelegationController(IAuthorityDelegationAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
    {
        _appService = appService;
    }

    [DALTATOPermissionAction(new[] { 2119 })]
    [HttpGet("{id}")]
    public async Task<IActionResult> Get(int id)
    {
        try
        {
            // Every action catches all exceptions and hands them to
            // DALTATOException.GetException, which builds the response, so no error escapes this
            // controller unconverted.
            AuthorityDelegationDto item = _appService.GetById(id);

            return GetOk(item);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2118, 2120 })]
    [HttpPost]
    public async Task<IActionResult> Post([FromBody] AuthorityDelegationDto model)
    {
        try
        {
            // The creation fields are overwritten from the request context here, so any values the
            // client put in the body for them are dropped.
            model.CreatedBy = ActionBy;
            model.CreationDate = ActionDate;
            model.CreationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);

            // LogData is assigned before Save so that the call carries this request's IP address,
            // user, menu code, Windows user name and auditing switch.
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The one-argument Save is the create path, and its int result goes back to the client
            // unchanged.
            int result = _appService.Save(model);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2119, 2120 })]
    [HttpPut("{id}")]
    public async Task<IActionResult> Put([FromBody] AuthorityDelegationDto model, int id)
    {
        try
        {
            // On update only the modification fields are stamped, and the creation fields keep
            // whatever the body carries.
            model.ModifiedBy = ActionBy;
            model.ModificationDate = ActionDate;
            model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);

            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The route id is passed to Save alongside the body model, so how it relates to the
            // model's own key is settled in the service, not here.
            int result = _appService.Save(model, id);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2121 })]
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
            // Delete has no model to stamp, so the acting user, the time and its Hijri form are
            // handed to the service as arguments.
            int result = _appService.Delete(id, ActionBy, ActionDate, DateUtilities.ConvertDateToHijri(ActionDate));

            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2117 })]
    [HttpPost("GetAllSearch")]
    public async Task<IActionResult> GetAllSearch(AuthorityDelegationSearchDto search)
    {
        try
        {
            // The search DTO is forwarded as is, and any filtering or paging is done in the
            // service.
            var result = _appService.GetAllSearch(search);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }
}
