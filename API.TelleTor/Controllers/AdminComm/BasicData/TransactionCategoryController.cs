/*
 * Serves transaction category records through IAcTransactionCategoryAppService. Read actions
 * return the service result through GetOk. Write actions first assign LogData, built from the
 * request header values, and then call Save or Delete. Any exception becomes the response through
 * the awaited DALTATOException.GetException. Post and Put both call Save and differ only in the id
 * argument they pass.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class TransactionCategoryController : DALTATOControllerBaseController
{
  /// <summary>
  /// Shared by every action. Because LogData is a property on this instance, each write action must
  /// set it before its service call.
  /// </summary>
  private readonly IAcTransactionCategoryAppService _appService;
  public TransactionCategoryController(IAcTransactionCategoryAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager) => _appService = appService;

  [DALTATOPermissionAction([2221])]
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

  [DALTATOPermissionAction([2225, 2222])]
  [HttpPost]
  public async Task<IActionResult> Post(TransactionCategoryDto model)
  {
    try
    {
      // LogData is assigned before Save so that the save call that follows runs with this
      // request's audit values.
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int newID = _appService.Save(model, 0);
      return GetOk(newID);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2225, 2223])]
  [HttpPut("{id}")]
  public async Task<IActionResult> Put(TransactionCategoryDto model, int id)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      // The route id is passed as Save's second argument. Post sends the same kind of DTO but
      // always passes 0, so PUT .../5 calls Save(model, 5).
      int response = _appService.Save(model, id);
      return GetOk(response);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2224])]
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

  /// <summary>
  /// Shares permission code 2221 with GetById. The PagingRequest is handed to the service
  /// unchanged.
  /// </summary>
  [DALTATOPermissionAction([2221])]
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
  /// The two attributes map this action to GET both at the named path and at the controller's own
  /// route with no extra segment. It has no permission attribute and returns the list unpaged.
  /// </summary>
  [HttpGet("GetTransactionCategoriesList")]
  [HttpGet]
  public async Task<IActionResult> GetTransactionCategoriesList()
  {
    try
    {
      List<TransactionCategoryDto> list = _appService.GetTransactionCategoriesList();
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }
}
