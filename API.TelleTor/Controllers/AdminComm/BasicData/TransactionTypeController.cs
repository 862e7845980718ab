/*
 * Serves transaction type records through ITransactionTypeAppService. Read actions call the
 * service and return GetOk. Write actions assign LogData from the request header values and then
 * call Save or Delete. Failures go through the awaited DALTATOException.GetException. Two unpaged
 * list actions call the same GetTransactionTypes method, one with no argument and one with an
 * employee code taken from the route.
 */
using API.TelleTor;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class TransactionTypeController : DALTATOControllerBaseController
{
  /// <summary>
  /// One service instance serves all actions. Only the write actions set its LogData, always right
  /// before their Save or Delete call.
  /// </summary>
  private readonly ITransactionTypeAppService _appService;
  public TransactionTypeController(ITransactionTypeAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager) => _appService = appService;

  [DALTATOPermissionAction([2005])]
  [HttpGet("{id}")]
  public async Task<IActionResult> GetById(int id)
  {
    try
    {
      var objClass = _appService.GetById(id);
      return GetOk(objClass);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2006])]
  [HttpDelete("{id}")]
  public async Task<IActionResult> Delete(int id)
  {
    try
    {
      // LogData is set before Delete so the delete runs with this request's values. The int that
      // Delete returns is sent to the client unchanged.
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int value = _appService.Delete(id);
      return GetOk(value);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2004, 2007])]
  [HttpPost]
  public async Task<IActionResult> Post([FromBody] TransactionTypeDto model)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      // Create passes 0 as Save's second argument, while Put passes the route id, so PUT .../12
      // calls Save(model, 12).
      int newID = _appService.Save(model, 0);
      return GetOk(newID);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2005, 2007])]
  [HttpPut("{id}")]
  public async Task<IActionResult> Put([FromBody] TransactionTypeDto model, int id)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int response = _appService.Save(model, id);
      return GetOk(response);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2003])]
  [HttpPost("GetAllSearch")]
  public async Task<IActionResult> GetAllSearch(PagingRequest pagingRequest)
  {
    try
    {
      var result = _appService.GetAllSearch(pagingRequest);
      return GetOk(result);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// The route GetTransactionTypesList differs from the method name GetTransactionTypes, and
  /// clients reach it by the route. It has no permission attribute and returns the list unpaged.
  /// </summary>
  [HttpGet("GetTransactionTypesList")]
  public async Task<IActionResult> GetTransactionTypes()
  {
    try
    {
      List<TransactionTypeDto> list = _appService.GetTransactionTypes();
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// The empCode route segment binds as an int and is passed to the GetTransactionTypes overload
  /// that takes it. Which types come back for that employee is decided inside the service.
  /// </summary>
  [HttpGet("GetTransactionTypesByEmployee/{empCode}")]
  public async Task<IActionResult> GetTransactionTypesByEmployee(int empCode)
  {
    try
    {
      List<TransactionTypeDto> list = _appService.GetTransactionTypes(empCode);
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }
}
