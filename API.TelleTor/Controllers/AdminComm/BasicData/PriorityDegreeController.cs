/*
 * Serves priority degree records over HTTP by forwarding each action to the injected
 * IPriorityDegreeAppService and wrapping its result with GetOk. Any exception is passed to
 * DALTATOException.GetException, and its awaited result is returned instead. Write actions first
 * set the service's LogData from the request header values the base controller exposes, then call
 * Save or Delete. Read actions skip that step.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALTATO.Integration;
using DAL.TelleTor;
using SharedKernel.Global.Exceptions;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class PriorityDegreeController : DALTATOControllerBaseController
{
  /// <summary>
  /// The one service instance all actions use. LogData is assigned on it right before each write
  /// call, so the Save or Delete that follows runs with the current request's values.
  /// </summary>
  private readonly IPriorityDegreeAppService _appService;
  public PriorityDegreeController(IPriorityDegreeAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager) => _appService = appService;


  [DALTATOPermissionAction([2010])]
  [HttpGet("{id}")]
  public async Task<IActionResult> GetById(int id)
  {
    // The service calls are synchronous. The only await in each action is on the exception path.
    try
    {
      var objClass = _appService.GetById(id);
      return GetOk(objClass);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2009, 2012])]
  [HttpPost]
  public async Task<IActionResult> Post([FromBody] PriorityDegreeDto model)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      // Create and update share Save. Here the second argument is always 0, while Put passes the
      // route id, so PUT .../7 calls Save(model, 7). The returned int goes to the client
      // unchanged.
      int newID = _appService.Save(model, 0);
      return GetOk(newID);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2012, 2010])]
  [HttpPut("{id}")]
  public async Task<IActionResult> Put([FromBody] PriorityDegreeDto model, int id)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int response = _appService.Save(model, id);
      return GetOk(response);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2011])]
  [HttpDelete("{id}")]
  public async Task<IActionResult> Delete(int id)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int value = _appService.Delete(id);
      return GetOk(value);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2008])]
  [HttpPost("GetAllSearch")]
  public async Task<IActionResult> GetAllSearch(PagingRequest pagingRequest)
  {
    try
    {
      var dataPage = _appService.GetAllSearch(pagingRequest);
      return GetOk(dataPage);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }


  /// <summary>
  /// Unlike the other actions, this one has no DALTATOPermissionAction attribute. It returns the
  /// whole list from GetPriorityDegrees without paging.
  /// </summary>
  [HttpGet("GetPriorityDegreeList")]
  public async Task<IActionResult> GetPriorityDegreeList()
  {
    try
    {
      List<PriorityDegreeDto> list = _appService.GetPriorityDegrees();
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }
}
