/*
 * Exposes HTTP endpoints for incoming transactions: search and listing, statistics, lookup by
 * code, priority changes, linking related transactions, referrals and enquiries. Each action
 * forwards its inputs, often together with the server-side ActionDate, to the injected
 * IIncomingTransactionAppService and returns the result through GetOk; any exception is converted
 * into the response by awaiting DALTATOException.GetException. Write actions assign LogData, and
 * the referral and enquiry saves also SendMailData, on the service before calling it, so those
 * properties must be set first. Two prepare reads pair with a save under the same menu codes:
 * GetPrepareReferralTransaction with SaveReferralTransaction, and GetPrepareSendTransEnquiry with
 * SaveTransEnquiry.
 */
using BLL.TelleTor.IAppService.AdminComm;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;
using System.Net;

namespace API.TelleTor.Controllers.AdminComm
{
    public class IncomingTransactionController : DALTATOControllerBaseController
    {
        private readonly IIncomingTransactionAppService _appService;

        public IncomingTransactionController(IConfiguration configuration, IIntegrationManagerForCore integrationManager,
            IIncomingTransactionAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.IncomingTransactions)]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetAllSearch(TransactionSearch search)
        {
            try
            {
                // IsForRelated is read out of the same search object and passed as its own
                // argument, alongside ActionDate.
                var result = _appService.GetIncomingTransactionsPaging(search, ActionDate, search.IsForRelated);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Takes the same TransactionSearch as GetAllSearch but no ActionDate, and carries no
        /// DALTATOPermissionAction attribute.
        /// </summary>
        [HttpPost("GetStatistics")]
        public async Task<IActionResult> GetStatistics(TransactionSearch search)
        {
            try
            {
                var result = _appService.GetStatistics(search);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.IncomingTransactions)]
        [HttpPost("GetIncomingTransactionList")]
        public async Task<IActionResult> GetIncomingTransactionList(TransactionSearch search)
        {
            try
            {
                // Shares the IncomingTransactions menu code and search model with GetAllSearch,
                // but passes only the search and ActionDate, without the IsForRelated flag.
                var result = _appService.GetIncomingTransaction_Read(search, ActionDate);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// No permission attribute; transactionCode is the only input.
        /// </summary>
        [HttpGet("GetTransactionById")]
        public async Task<IActionResult> GetTransactionById(int transactionCode)
        {
            try
            {
                var result = _appService.GetTransactionById(transactionCode);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.ChangeTransPriority)]
        [HttpPost("EditTransactionChangePriority")]
        public async Task<IActionResult> EditTransactionChangePriority(int transactionCode, int priorityDegreeCode, int currentUserAuthorityCode)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // currentUserAuthorityCode comes from the caller as a parameter, not from the base
                // controller, and ActionDate is passed after it.
                _appService.EditTransactionChangePriority(transactionCode, priorityDegreeCode, currentUserAuthorityCode, ActionDate);
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.AssignTransaction)]
        [HttpPost("SaveTransactionRelated")]
        public async Task<IActionResult> SaveTransactionRelated(List<TransactionRelatedDto> transactionRelated)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // The controller does not inspect the list; all entries go to the service in one
                // call with a single ActionDate, and an empty list is passed through as is.
                _appService.SaveTransactionRelated(transactionRelated, ActionDate);
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Lists two menu codes, ProcessingTransactions and ReferTransactions, the same pair as
        /// SaveReferralTransaction.
        /// </summary>
        [DALTATOPermissionAction((int)MenuCodeEnum.ProcessingTransactions, (int)MenuCodeEnum.ReferTransactions)]
        [HttpGet("GetPrepareReferralTransaction")]
        public async Task<IActionResult> GetPrepareReferralTransaction(int transactionCode, bool isExternal)
        {
            try
            {
                // isExternal is forwarded unchanged together with ActionDate.
                var result = _appService.GetPrepareReferralTransaction(transactionCode, isExternal, ActionDate);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.ProcessingTransactions, (int)MenuCodeEnum.ReferTransactions)]
        [HttpPost("SaveReferralTransaction")]
        public async Task<IActionResult> SaveReferralTransaction(TransactionSaveDto model)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // The route is SaveReferralTransaction but the service method called is
                // SaveReferral, whose result is returned.
                var result = _appService.SaveReferral(model, ActionDate);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.SendTransactionEnquiry)]
        [HttpGet("GetPrepareSendTransEnquiry")]
        public async Task<IActionResult> GetPrepareSendTransEnquiry(int transactionCode)
        {
            try
            {
                var result = _appService.GetPrepareSendTransEnquiry(transactionCode);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Shares the SendTransactionEnquiry menu code with GetPrepareSendTransEnquiry.
        /// </summary>
        [DALTATOPermissionAction((int)MenuCodeEnum.SendTransactionEnquiry)]
        [HttpPost("SaveTransEnquiry")]
        public async Task<IActionResult> SaveTransEnquiry(TransactionEnquirySaveDto model)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // Unlike the referral save, no ActionDate is passed and the controller stamps
                // nothing on the model.
                var result = _appService.SaveTransEnquiry(model);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Bound on a POST route: transactionCode and the PagingRequest both come from the request,
        /// and the paging values reach the service unchanged.
        /// </summary>
        [HttpPost("GetTransactionEnquiry")]
        public async Task<IActionResult> GetTransactionEnquiry(int transactionCode, DALTATO.ExtensionMethods.Paging.PagingRequest pagingRequest)
        {
            try
            {
                var result = _appService.GetTransactionEnquiry(transactionCode, pagingRequest);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [HttpGet("EditTransactionEnquiry")]
        public async Task<IActionResult> EditTransactionEnquiry(int transactionEnquiryId, bool isEdit)
        {
            try
            {
                // No LogData or SendMailData is assigned before this call; isEdit is forwarded
                // unchanged.
                var result = _appService.EditTransactionEnquiry(transactionEnquiryId, isEdit);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }
    }
}
