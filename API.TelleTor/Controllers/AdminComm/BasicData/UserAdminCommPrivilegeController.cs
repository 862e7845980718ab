/*
 * Exposes HTTP endpoints that read and save a user's admin-communication privileges within a
 * group, optionally narrowed to one user. Each action passes its query or body values straight to
 * the injected IUserAdminCommPrivilegeAppService and wraps the return value in GetOk. Any
 * exception is turned into a response by DALTATOException.GetException. The service calls run
 * synchronously, and awaiting that error conversion is the only asynchronous step. Only the save
 * path has a required order: log data first, then the user lookup, then the save.
 */
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;

namespace API.TelleTor.Controllers.AdminComm.BasicData
{
    public class UserAdminCommPrivilegeController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Holds request state as well as behaviour, since the save action writes LogData onto it
        /// before calling it.
        /// </summary>
        private readonly IUserAdminCommPrivilegeAppService _appService;

        public UserAdminCommPrivilegeController(IUserAdminCommPrivilegeAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [DALTATOPermissionAction(new int[] { 2073 })]
        [HttpGet("GetUserTypeLevel")]
        public async Task<IActionResult> GetUserTypeLevel(int groupId, int? userId)
        {
            try
            {
                // userId is nullable, so a request without it still reaches the service, with null
                // passed next to the group.
                var result = _appService.GetUserTypeLevel(groupId, userId);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetUserTransType")]
        public async Task<IActionResult> GetUserTransType(int groupId, int? userId)
        {
            try
            {
                var result = _appService.GetUserTransType(groupId, userId);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(new int[] { 2073 })]
        [HttpGet("GetUserExportAuthority")]
        public async Task<IActionResult> GetUserExportAuthority(int groupId, int? userId, int locationCode)
        {
            try
            {
                var result = _appService.GetUserExportAuthority(groupId, userId, locationCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(new int[] { 2074 })]
        [HttpPost]
        public async Task<IActionResult> SaveUserAdminCommPrivilege([FromBody] UserAdminCommPrivilegeSearchDto search)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                // The users to update are found from the same GroupId, UserId and LocationCode
                // that the body carries. That list is then passed to the save together with the
                // whole search DTO.
                var users = _appService.GetUsers(search.GroupId, search.UserId, search.LocationCode);

                var result = _appService.SaveUserAdminCommPrivilege(users, search);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }
    }
}
