/*
 * Provides one POST endpoint that forwards pending-transaction filter values to
 * ITransactionsPendingStatisticsAppService.GetTransactionModelsPending. It returns the result
 * through GetOk, or returns the awaited DALTATOException.GetException response if anything throws.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using SharedKernel.Global.Exceptions;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using BLL.TelleTor.IAppService.AdminComm;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;

namespace API.TelleTor.Controllers.AdminComm
{
    public class TransactionsPendingStatisticsController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Holds the single service this controller calls.
        /// </summary>
        private readonly ITransactionsPendingStatisticsAppService _appService;

        public TransactionsPendingStatisticsController(IConfiguration configuration, IIntegrationManagerForCore integrationManager
            , ITransactionsPendingStatisticsAppService appService) :base(configuration, integrationManager) {
            _appService = appService;
        }

        [DALTATOPermissionAction(2040)]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetTransactionModelsPending(int? authorityCode, int acAuthorityCode, int ceoAuthorityCode, int acMode, int type, byte locationCode)
        {
            try
            {
                // The filters arrive as separate scalar parameters, not a body object, and are
                // passed on in the same order. authorityCode is the only nullable one, so it
                // reaches the service as null when absent. A missing non-nullable value binds to
                // 0. The route is GetAllSearch even though the method is named
                // GetTransactionModelsPending.
                var result = _appService.GetTransactionModelsPending(authorityCode, acAuthorityCode, ceoAuthorityCode, acMode, type, locationCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

    }
}
