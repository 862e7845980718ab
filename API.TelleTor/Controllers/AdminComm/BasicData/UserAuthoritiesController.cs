/*
 * Provides create, read, update, delete, search and combo-filling endpoints for security user
 * authority records. Each action hands its input to IUserAuthoritiesAppService and wraps the
 * return value in GetOk. Any exception is converted to a response by
 * DALTATOException.GetException, and awaiting it is the only asynchronous step. The writes (Post,
 * Put and Delete) first assign LogData built from the caller's IP address, user, menu code,
 * Windows user name and auditing flag, so the service holds it before it changes data; reads skip
 * that step. Post and Put share one Save method and differ only in the id they pass.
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
    public class UserAuthoritiesController : DALTATOControllerBaseController
    {
        private readonly IUserAuthoritiesAppService _appService;

        /// <summary>
        /// The base controller receives the configuration and the integration manager. It supplies
        /// GetOk and the request values that every action uses.
        /// </summary>
        public UserAuthoritiesController(IUserAuthoritiesAppService appService, IConfiguration configuration,
            IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [DALTATOPermissionAction(new int[] { 2067 })]
        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(int id)
        {
            try
            {
                var result = _appService.GetById(id);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(new int[] { 2066, 2069 })]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] SecurityUserAuthorityDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                // Post sends 0 as the id while Put sends the route id, so Save gets 0 for a record
                // created here. ActionBy is passed both inside LogData and as a direct argument.
                var result = _appService.Save(model, ActionBy, 0);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(new int[] { 2069, 2067 })]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put([FromBody] SecurityUserAuthorityDto model, int id)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                // The id comes from the URL path and the record from the body. Both go to the same
                // Save method that Post uses.
                var result = _appService.Save(model, ActionBy, id);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(new int[] { 2068 })]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Only the id is needed to remove a record, and the result of Remove is returned
                // to the caller unchanged.
                var result = _appService.Remove(id);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        #region  "Search"

        /// <summary>
        /// To GetAllSearch
        /// </summary>
        [DALTATOPermissionAction(new int[] { 2065 })]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetAllSearch([FromBody] UserAuthoritiesSearchDto searchModel)
        {
            try
            {
                // The whole search DTO from the body goes to the service, which builds the result.
                var result = _appService.GetAllSearch(searchModel);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        #endregion "Search"

        #region "Fill the Combos"

        [HttpGet("GetSecurityUserByLocation")]
        public async Task<IActionResult> GetSecurityUserByLocation(byte locationcode)
        {
            try
            {
                // locationcode is a byte, so only values 0 through 255 can be bound.
                var result = _appService.GetSecurityUserByLocation(locationcode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        /// <summary>
        /// Method to get all by location by filter
        /// </summary>
        /// <param name="locationCode">locationCode</param>
        /// <param name="securityUserCode">securityUserCode</param>
        /// <returns>Model SecurityUserDto</returns>
        [HttpGet("GetSecurityUserByLocationByFilter")]
        public async Task<IActionResult> GetSecurityUserByLocationByFilter(byte locationCode, int securityUserCode)
        {
            try
            {
                // Calls the same service method name as GetSecurityUserByLocation with an extra
                // securityUserCode argument, narrowing the list to one user.
                var result = _appService.GetSecurityUserByLocation(locationCode, securityUserCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        /// <summary>
        /// To get UserLocations
        /// </summary>
        /// <param name="srchUserLocations">SearchUserLocations</param>
        [HttpPost("GetAuthoritiesUserLocations")]
        public async Task<IActionResult> GetAuthoritiesUserLocations(List<int> srchUserLocations)
        {
            try
            {
                // The list of location values is forwarded as received, including when it is
                // empty.
                var result = _appService.GetAuthoritiesUserLocations(srchUserLocations);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        #endregion "Fill the Combos"
    }
}
