/*
 * Provides create, read, update, delete and list endpoints for action-type records. Each action
 * forwards its request to IAcActionTypeAppService and wraps the returned value with the base
 * controller's GetOk. Before calling the service, write actions copy the caller's request details
 * (IP address, acting user, menu code, Windows user name, auditing flag) into the service's
 * LogData property, so the service holds them during that call. Every action catches any exception
 * and returns the awaited result of DALTATOException.GetException instead.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using SharedKernel.Global.Exceptions;
using DALTATO.Integration;
using System.Threading.Tasks;
using System;
using SharedKernel.Global.Filters;
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.ApiCoreBase;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;

namespace API.TelleTor.Controllers.AdminComm.BasicData
{
    public class AcActionTypeController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Holds the one service instance used by all actions. Write actions assign its LogData
        /// property on each request, so that property is state shared across calls.
        /// </summary>
        private readonly IAcActionTypeAppService _appService;

        public AcActionTypeController(IAcActionTypeAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) 
            : base(configuration, integrationManager) {
            _appService = appService;
        }

        [DALTATOPermissionAction(2109)]
        [HttpGet("{id}")]
        public async Task<IActionResult> Get(int id)
        {
            // The awaited exception helper in the catch is the only await in the action. The
            // service call itself runs synchronously inside the try.
            try
            {
                var model = _appService.GetById(id);
                return GetOk(model);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2108,2111)]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ActionTypeDto model)
        {
            try
            {
                // This must run before Save so that the service sees this request's details and
                // not values from an earlier assignment.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Post passes 0 as the id and Put passes the route id. Both use this same Save
                // method.
                var result = _appService.Save(model, 0);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2109,2111)]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put([FromBody] ActionTypeDto model, int id)
        {
            try
            {
                // This follows the same order as Post: the log data is set first, then Save is
                // called with the id taken from the route.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                var result = _appService.Save(model, id);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2110)]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // The service's Delete result is returned as the response body.
                var result = _appService.Delete(id);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }


        [DALTATOPermissionAction(2107)]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetAllSearch(PagingRequest pagingRequest)
        {
            try
            {
                // The PagingRequest is bound from the POST request and handed to GetAll unchanged.
                var result = _appService.GetAll(pagingRequest);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        /// <summary>
        /// Unlike the other actions, this lookup has no permission attribute, and it sets no log
        /// data before calling the service.
        /// </summary>
        [HttpGet("GetActionTypesList")]
        public async Task<IActionResult> GetActionTypesList()
        {
            try
            {
                var result = _appService.GetActionTypes();

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

    }
}
