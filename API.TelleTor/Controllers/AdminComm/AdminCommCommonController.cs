/*
 * Exposes lookup-style actions for the correspondence screens, plus one action,
 * ReceivingTransactionAuthorityImage, that does not capture a service result. Each action is a
 * thin pass-through. It forwards route, query or body values to IAdminCommCommonAppService, and
 * where needed the inherited ActionBy or ActionDate, then wraps the return value with GetOk. The
 * controller holds no state besides the injected service, so its actions need no particular call
 * order and do not depend on one another.
 */
using BLL.TelleTor.IAppService.AdminComm;
using Microsoft.AspNetCore.Mvc;
using SharedKernel.Global.Exceptions;
using DALTATO.ApiCoreBase;

namespace API.TelleTor.Controllers.AdminComm
{
    /// <summary>
    /// Lookup and notification endpoints for the administrative correspondence screens. Every
    /// action calls the app service synchronously and routes any exception through
    /// DALTATOException.GetException, so errors reach the client in the shared error format
    /// instead of escaping the action.
    /// </summary>
    public class AdminCommCommonController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Every action forwards to this service. It is assigned only in the constructor, so it is
        /// the same instance for the controller's whole lifetime.
        /// </summary>
        private readonly IAdminCommCommonAppService _appService;

        /// <summary>
        /// Resolved through dependency injection. Configuration and the integration manager go
        /// straight to the base controller, which is where the ActionBy and ActionDate members used
        /// below come from.
        /// </summary>
        public AdminCommCommonController(IAdminCommCommonAppService appService, IConfiguration configuration, DALTATO.Integration.IIntegrationManagerForCore integrationManager)
  : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [HttpGet("GetACActionNotifications")]
        public async Task<IActionResult> GetACActionNotifications()
        {
            try
            {
                // The caller is taken from the inherited ActionBy rather than from any
                // client-supplied value, so two users calling this route can get different
                // notifications.
                var result = _appService.GetACActionNotifications(ActionBy);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpPost("GetActiveInOutTransactions")]
        public async Task<IActionResult> GetActiveInOutTransactions(List<int> myAuthoritiesIdz)
        {
            try
            {
                // The client chooses the authority ids. The list goes to the service as bound, and
                // an empty list is passed on rather than rejected here.
                var result = _appService.GetActiveInOutTransactions(myAuthoritiesIdz);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetAuthorityDelegation")]
        public async Task<IActionResult> GetAuthorityDelegation()
        {
            try
            {
                var result = _appService.GetAuthorityDelegation();
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [HttpGet("GetSecurityUserByLocation")]
        public async Task<IActionResult> GetSecurityUserByLocation(byte locationCode, string filter)
        {
            try
            {
                // locationCode is a byte, so only values from 0 to 255 can bind to it. filter
                // arrives null when the query omits it and is forwarded as is.
                var result = _appService.GetSecurityUserByLocation(locationCode, filter);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetEmpTransactionStatuses")]
        public async Task<IActionResult> GetEmpTransactionStatuses()
        {
            try
            {
                var result = _appService.GetEmpTransactionStatuses();
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetUserTypeLevels")]
        public async Task<IActionResult> GetUserTypeLevels()
        {
            try
            {
                // Like GetACActionNotifications, this passes ActionBy, so the levels returned can
                // differ per caller even though the request carries no parameters.
                var result = _appService.GetUserTypeLevels(ActionBy);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpPost("ReceivingTransactionAuthorityImage")]
        public async Task<IActionResult> ReceivingTransactionAuthorityImage(int notificationCode, List<int> authorityCodes)
        {
            try
            {
                // The time and user come from the inherited ActionDate and ActionBy, not from the
                // request. The client supplies only the notification code and the authority codes.
                _appService.ReceivingTransactionAuthorityImage(notificationCode, ActionDate, ActionBy, authorityCodes);
                // The body is HttpStatusCode.OK itself rather than data from the service, so a
                // client sees only the enum value on success.
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetTransactionKinds")]
        public async Task<IActionResult> GetTransactionKinds()
        {
            try
            {
                var result = _appService.GetTransactionKinds();
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        
        [HttpGet("GetExceededDurations")]
        public async Task<IActionResult> GetExceededDurations()
        {
            try
            {
                var result = _appService.GetExceededDurations();
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        
        [HttpGet("GetReadingStatuses")]
        public async Task<IActionResult> GetReadingStatuses()
        {
            try
            {
                var result = _appService.GetReadingStatuses();
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetConfidentialityDegrees")]
        public async Task<IActionResult> GetConfidentialityDegrees()
        {
            try
            {
                // Takes no arguments, not even ActionBy, so nothing about the caller reaches the
                // service from this action; the same holds for the three lookups above it.
                var result = _appService.GetConfidentialityDegrees();
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
    }
}
