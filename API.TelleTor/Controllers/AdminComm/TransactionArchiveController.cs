/*
 * Offers a single search over archived transactions. A posted TransactionSearch goes to
 * ITransactionArchiveAppService.GetArchivedTransactions, and the returned PagingResult of
 * ArchivedTransactionDto is sent back through GetOk. Any exception is handed to
 * DALTATOException.GetException, whose awaited result becomes the response.
 */
using BLL.TelleTor.IAppService.AdminComm;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;

namespace API.TelleTor.Controllers.AdminComm
{
    public class TransactionArchiveController : DALTATOControllerBaseController
    {
        private readonly ITransactionArchiveAppService _appService;

        public TransactionArchiveController(IConfiguration configuration,
            IIntegrationManagerForCore integrationManager, ITransactionArchiveAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        #region Transaction

        [DALTATOPermissionAction(2100)]
        [HttpPost("GetArchivedTransactions")]
        public async Task<IActionResult> GetArchivedTransactions(TransactionSearch search)
        {
            try
            {
                // Unlike the outgoing-transaction search, no ActionDate is passed; the service
                // receives the search criteria only.
                PagingResult<ArchivedTransactionDto> dto = _appService.GetArchivedTransactions(search);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }


        #endregion transaction

    }
}
