/*
 * Serves HTTP endpoints for users' template privileges. They read a user's transaction and replay
 * content within a group, save the privilege selection, and list email templates by type, with or
 * without a user's privilege filter. Every action passes its parameters unchanged to
 * IUserAdminTemplatePrivilegeAppService, returns the result through GetOk, and converts any thrown
 * exception through DALTATOException.GetException. The save and both template queries first build
 * LogData from request values inherited from the base controller, so the service holds it before
 * the call; the two content reads skip that step.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Exceptions;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;

namespace API.TelleTor.Controllers.AdminComm.BasicData
{
    public class UserAdminTemplatePrivilegeController : DALTATOControllerBaseController
    {
        private readonly IUserAdminTemplatePrivilegeAppService _appService;

        public UserAdminTemplatePrivilegeController(IUserAdminTemplatePrivilegeAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [HttpGet("GetUserTransactionContent")]
        public async Task<IActionResult> GetUserTransactionContent(int groupId, int? userId)
        {
            try
            {
                var result = _appService.GetUserTransactionContent(groupId, userId);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetUserReplayContent")]
        public async Task<IActionResult> GetUserReplayContent(int groupId, int? userId)
        {
            try
            {
                var result = _appService.GetUserReplayContent(groupId, userId);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPost("SaveUserAdminTemplatePrivilege")]
        public async Task<IActionResult> SaveUserAdminTemplatePrivilege(UserAdminTemplatePrivilegeSearchDto searchDto)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                // Unlike the comm privilege save, no user list is fetched first: the whole search
                // DTO goes to Save and its result is returned as is.
                var result = _appService.Save(searchDto);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetEmailTemplateByTypeAndUserPrivilege")]
        public async Task<IActionResult> GetEmailTemplateByTypeAndUserPrivilege(int? emailTemplateTypeCode, int userCode)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                // emailTemplateTypeCode is nullable and userCode is not, so a call may leave the
                // template type open but always passes a user code value.
                var result = _appService.GetEmailTemplateByTypeAndUserPrivilege(emailTemplateTypeCode, userCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        /// <summary>
        /// To get all transaction template by type
        /// </summary>
        /// <param name="emailTemplateTypeCode">emailTemplateTypeCode</param>
        [HttpGet("GetAllTransactionTemplateByType/{emailTemplateTypeCode}")]
        public async Task<IActionResult> GetAllTransactionTemplateByType(int? emailTemplateTypeCode)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                // The type code comes from the route segment, so it is part of the URL path rather
                // than the query string.
                var result = _appService.GetAllTransactionTemplateByType(emailTemplateTypeCode);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }
    }
}
