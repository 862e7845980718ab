/*
 * Manages transaction templates through IAcTransactionTemplateAppService, along with the per-user
 * template privileges tied to them. Write actions assign LogData from the request header values
 * before calling Save, Delete or SaveUserTemplatePrivilege. Read actions call the service
 * directly. Each action returns GetOk on success, or the awaited DALTATOException.GetException
 * result on any exception. The privilege actions read user entries either by a search DTO or by a
 * template code and type code, and save a whole list of entries in one call.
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

public class TransactionTemplateController : DALTATOControllerBaseController
{
  /// <summary>
  /// Used by every action. LogData on it is reassigned before each write, so the write that follows
  /// sees this request's values.
  /// </summary>
  private readonly IAcTransactionTemplateAppService _appService;
  public TransactionTemplateController(IAcTransactionTemplateAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager) => _appService = appService;

  [DALTATOPermissionAction([2124])]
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

  [DALTATOPermissionAction([2128, 2125])]
  [HttpPost]
  public async Task<IActionResult> Post(TransactionTemplateDto model)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      // Create and update share Save. Post always passes 0, while Put passes the route id, so PUT
      // .../9 calls Save(model, 9). The int result goes back unchanged.
      int newID = _appService.Save(model, 0);
      return GetOk(newID);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2128, 2126])]
  [HttpPut("{id}")]
  public async Task<IActionResult> Put(TransactionTemplateDto model, int id)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int response = _appService.Save(model, id);
      return GetOk(response);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2127])]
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
  /// Takes a TransactionTemplateSearchDto instead of the PagingRequest the sibling controllers use.
  /// The DTO is passed to the service as received.
  /// </summary>
  [DALTATOPermissionAction([2124])]
  [HttpPost("GetAllSearch")]
  public async Task<IActionResult> GetAllSearch(TransactionTemplateSearchDto searchDto)
  {
    try
    {
      var result = _appService.GetAllSearch(searchDto);
      return GetOk(result);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// Mapped to POST even though it reads no body. It only returns GetAll's list and has no
  /// permission attribute.
  /// </summary>
  [HttpPost("GetTransactionTemplateList")]
  public async Task<IActionResult> GetTransactionTemplateList()
  {
    try { List<TransactionTemplateDto> list = _appService.GetAll(); return GetOk(list); }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2124])]
  [HttpGet("GetTemplateDetail/{id}")]
  public async Task<IActionResult> GetTemplateDetail(int id)
  {
    try
    {
      var result = _appService.GetTemplateDetail(id);
      return GetOk(result);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// Binds a list of ids from the request and returns EmailTemplateTypeDto entries, not transaction
  /// template DTOs. An empty list is forwarded to the service as is.
  /// </summary>
  [DALTATOPermissionAction([2124])]
  [HttpPost("GetTransactionTemplateTypeByIDz")]
  public async Task<IActionResult> GetTransactionTemplateTypeByIDz(List<int> idz)
  {
    try
    {
      List<EmailTemplateTypeDto> list = _appService.GetTransactionTemplateTypeByIDz(idz);
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  [DALTATOPermissionAction([2124])]
  [HttpPost("SecurityUserTemplatePrivilegeRead")]
  public async Task<IActionResult> SecurityUserTemplatePrivilege_Read(SecurityUserTemplatePrivilegeSearchDto searchDto)
  {
    try
    {
      List<SecurityUserTemplateDto> list = _appService.SecurityUserTemplatePrivilege_Read(searchDto);
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// Both codes bind from the query string, because the route template has no placeholders and they
  /// are simple int parameters. A missing one binds as 0 and is still passed to the service.
  /// </summary>
  [DALTATOPermissionAction([2124])]
  [HttpGet("GetSecurityUserListByTemplateCode")]
  public async Task<IActionResult> GetSecurityUserListByTemplateCode(int transactionTemplateCode, int emailTemplateTypeCode)
  {
    try
    {
      List<SecurityUserTemplateDto> list = _appService.GetSecurityUserListByTemplateCode(transactionTemplateCode, emailTemplateTypeCode);
      return GetOk(list);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }

  /// <summary>
  /// Uses the same permission codes as Put. It sets LogData first because it writes, and the whole
  /// list is saved through a single service call whose int result is returned unchanged.
  /// </summary>
  [DALTATOPermissionAction([2128, 2126])]
  [HttpPost("SaveUserTemplatePrivilege")]
  public async Task<IActionResult> SaveUserTemplatePrivilege(List<SecurityUserTemplateDto> userTransactionTemplateLst)
  {
    try
    {
      _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
      int newID = _appService.SaveUserTemplatePrivilege(userTransactionTemplateLst);
      return GetOk(newID);
    }
    catch (Exception ex) { return await DALTATOException.GetException(ex, ""); }
  }
}
