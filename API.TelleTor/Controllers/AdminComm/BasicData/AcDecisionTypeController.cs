/*
 * Serves create, read, update, delete and listing endpoints for decision types through
 * IDecisionTypeAppService. No user or date fields are stamped on the model here. Write actions
 * only attach the request's audit details to LogData before calling Save or Delete. Each action
 * returns GetOk on success or the result of DALTATOException.GetException on failure.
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
using SharedKernel.Global.Helper;
using DAL.TelleTor;
using BLL.TelleTor.IAppService;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class AcDecisionTypeController : DALTATOControllerBaseController
{
    private readonly IDecisionTypeAppService _appService;

    public AcDecisionTypeController(IDecisionTypeAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
    {
        _appService = appService;
    }

    [DALTATOPermissionAction(new[] { 2047 })]
    [HttpGet("{id}")]
    public async Task<IActionResult> Get(int id)
    {
        try
        {
            DecisionTypeDto item = _appService.GetById(id);

            return GetOk(item);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2046, 2049 })]
    [HttpPost]
    public async Task<IActionResult> Post([FromBody] DecisionTypeDto model)
    {
        try
        {
            // LogData is set first so the following Save has this request's audit details.
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The one-argument Save creates a record, and the int it returns is sent back
            // unchanged.
            int result = _appService.Save(model);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2049, 2047 })]
    [HttpPut("{id}")]
    public async Task<IActionResult> Put([FromBody] DecisionTypeDto model, int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The route id goes beside the body model into the two-argument Save, which is the
            // update path.
            int result = _appService.Save(model, id);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2048 })]
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
            // Only the id reaches the service, with no acting user or time passed along.
            int result = _appService.Delete(id);

            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }


    /// <summary>
    /// Despite the GetAllSearch route, only a PagingRequest is forwarded to GetAll, so the query
    /// can narrow results only by what PagingRequest carries.
    /// </summary>
    [DALTATOPermissionAction(new[] { 2045 })]
    [HttpPost("GetAllSearch")]
    public async Task<IActionResult> GetAllSearch(PagingRequest pagingRequest)
    {
        try
        {
            var result = _appService.GetAll(pagingRequest);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    /// <summary>
    /// This calls the parameterless GetAll overload and returns the whole list without paging.
    /// </summary>
    [HttpGet]
    [Route("GetAllList")]
    public async Task<IActionResult> GetAllList()
    {
        try
        {
            var result = _appService.GetAll();
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }
}
