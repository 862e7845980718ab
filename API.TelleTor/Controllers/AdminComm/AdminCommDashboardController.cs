/*
 * Serves the correspondence dashboard, whose transaction indexes, pending lists and statistics
 * views are all produced by IAdminCommDashboardAppService. Each action forwards its bound
 * arguments, or a search DTO, to one service method and wraps the return value with GetOk. Any
 * exception thrown inside an action, including dereferencing a null search object, is caught there
 * and turned into a response by DALTATOException.GetException. No action here passes the inherited
 * ActionBy or ActionDate, so the caller's identity is not forwarded from this controller.
 */
using BLL.TelleTor.IAppService.AdminComm;
using Microsoft.AspNetCore.Mvc;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using DALTATO.ApiCoreBase;

namespace API.TelleTor.Controllers.AdminComm
{
    public class AdminCommDashboardController : DALTATOControllerBaseController
    {
        private readonly IAdminCommDashboardAppService _appService;

        public AdminCommDashboardController(IConfiguration configuration, DALTATO.Integration.IIntegrationManagerForCore integrationManager, IAdminCommDashboardAppService appService)
  : base(configuration, integrationManager)
        {
            // The service is the only collaborator; all dashboard figures come from its methods,
            // and this controller does no calculation of its own.
            _appService = appService;
        }

        [HttpPost("GetPrepareIndex")]
        public async Task<IActionResult> GetPrepareIndex(TransactionSearch search)
        {
            try
            {
                // The search DTO is forwarded whole, and all interpretation of its fields is left
                // to the service.
                var result = _appService.GetPrepareIndex(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetTransactionsStatistics")]
        public async Task<IActionResult> GetTransactionsStatistics(int? authorityCode, int acMode, byte locationCode)
        {
            try
            {
                // authorityCode is nullable and reaches the service as null when the query omits
                // it. acMode and locationCode are non-nullable, so a missing value arrives as 0.
                var result = _appService.GetTransactionsStatistics(authorityCode, acMode, locationCode);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetTransactionsPending")]
        public async Task<IActionResult> GetTransactionsPending(int? authorityCode, int acAuthorityCode, int ceoAuthorityCode, int acMode, byte locationCode)
        {
            try
            {
                // The three authority codes are forwarded in this order. Only the first may be
                // null; the other two default to 0 when the query omits them.
                var result = _appService.GetTransactionsPending(authorityCode, acAuthorityCode, ceoAuthorityCode, acMode, locationCode);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [HttpPost("GetTransactionAuthoritiesStatistics")]
        public async Task<IActionResult> GetTransactionAuthoritiesStatistics(TransactionAuthoritiesStatisticsSearch search)
        {
            try
            {
                // Unpacks the DTO into four arguments, whereas
                // GetTransactionAuthoritiesAllStatistics passes the same DTO type whole. A null
                // search throws here and is handled by the catch below.
                var result = _appService.GetTransactionAuthoritiesStatistics(search.AuthorityCode, search.DtFromDate, search.DtToDate, search.SrchUserLocations);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpPost("GetTransactionsAuthoritiesPercentageDashboard")]
        public async Task<IActionResult> GetTransactionsAuthoritiesPercentageDashboard(TransactionAuthoritiesPercentageSearch search)
        {
            try
            {
                var result = _appService.GetTransactionsAuthoritiesPercentageDashboard(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [HttpPost("GetTransactionAuthoritiesAllStatistics")]
        public async Task<IActionResult> GetTransactionAuthoritiesAllStatistics(TransactionAuthoritiesStatisticsSearch search)
        {
            try
            {
                var result = _appService.GetTransactionAuthoritiesAllStatistics(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [HttpPost("GetTransactionAuthStatisticsPerMonth")]
        public async Task<IActionResult> GetTransactionAuthStatisticsPerMonth(int year, List<int> srchUserLocations)
        {
            try
            {
                // year is forwarded with no range check here, and the location list is passed on
                // even when empty.
                var result = _appService.GetTransactionAuthStatisticsPerMonth(year, srchUserLocations);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [HttpGet("GetTransactionsEnquiryStatistics")]
        public async Task<IActionResult> GetTransactionsEnquiryStatistics(int? srcAuthorityCode, byte? currentUserLocationCode)
        {
            try
            {
                // Both filters are nullable, so an omitted query value reaches the service as null
                // rather than 0, unlike the non-nullable location codes in the earlier actions.
                var result = _appService.GetTransactionsEnquiryStatistics(srcAuthorityCode, currentUserLocationCode);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
    }
}
