/*
 * Offers the archived-transactions search for employee correspondence as a single POST action. The
 * action forwards the search DTO to IEmpTransactionAppService, returns its result through GetOk,
 * and converts any failure with DALTATOException.GetException.
 */
using BLL.TelleTor.IAppService.AdminComm;
using BLL.TelleTor.IAppService;
using DAL.TelleTor;
using Microsoft.AspNetCore.Mvc;
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using SharedKernel.Global.Helper;
using DALTATO.ApiCoreBase;

namespace API.TelleTor.Controllers.AdminComm
{
    public class EmpTransactionArchiveController : DALTATOControllerBaseController
    {
        /// <summary>
        /// This is the general employee transaction service, and only GetEmpArchievedTransactions
        /// is used from it here.
        /// </summary>
        private readonly IEmpTransactionAppService _appService;

        public EmpTransactionArchiveController(IConfiguration configuration, DALTATO.Integration.IIntegrationManagerForCore integrationManager, IEmpTransactionAppService appService)
  : base(configuration, integrationManager)
        {
            _appService = appService;
        }
        [DALTATOPermissionAction(2102)]
        [HttpPost("GetEmpArchievedTransactions")]
        public async Task<IActionResult> GetEmpArchievedTransactions(EmpTransactionSearchDto search)
        {
            try
            {
                // The DTO is forwarded whole. A null search is passed to the service as is rather
                // than rejected here.
                var result = _appService.GetEmpArchievedTransactions(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
    }
}
