/*
 * Serves transaction status records through ITransactionStatusAppService. GetById, GetAllSearch
 * and the two list actions only read. Post and Put assign LogData from the request header values
 * and then call Save. Every action catches any exception and returns what
 * DALTATOException.GetException produces, so the client gets a response on either path.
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

public class TransactionStatusController : DALTATOControllerBaseController
{
  /// <summary>
  /// The single service instance the actions share. LogData is set on it only by the write actions,
  /// right before Save.
  /// </summary>
  private readonly ITransactionStatusAppService _appService;
  public TransactionStatusController(ITransactionStatusAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager) => _appService = appService;

  [DALTATOPermissionAction([2070])]
  [HttpGet("{id}")]
  public async Task<IActionResult> GetById(int id)
  {
    try
    {
      var result = _appService.GetById(id);
      return GetOk(result);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2072])]
  [HttpPost]
  public async Task<IActionResult> Post([FromBody] TransactionStatusDto model)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      // Create always passes 0 as Save's second argument, and Put passes the route id, so PUT
      // .../3 calls Save(model, 3). The int returned is sent back as is.
      int newID = _appService.Save(model, 0);
      return GetOk(newID);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2071])]
  [HttpPut("{id}")]
  public async Task<IActionResult> Put([FromBody] TransactionStatusDto model, int id)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int response = _appService.Save(model, id);
      return GetOk(response);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2070])]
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
  /// Returns GetAll without paging and without a permission attribute, unlike GetAllSearch, which
  /// takes a PagingRequest.
  /// </summary>
  [HttpGet("GetTransactionStatusList")]
  public async Task<IActionResult> GetTransactionStatusList()
  {
    try
    {
      List<TransactionStatusDto> list = _appService.GetAll();
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// The service's GetTransactionStatusesFilterd decides which statuses to keep, not this action.
  /// The action name, spelling included, is also its route segment.
  /// </summary>
  [HttpGet("GetTransactionStatusesFilterd")]
  public async Task<IActionResult> GetTransactionStatusesFilterd()
  {
    try
    {
      List<TransactionStatusDto> list = _appService.GetTransactionStatusesFilterd();
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }
}
