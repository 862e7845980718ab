/*
 * Handles replies to transaction enquiries: listing enquiries for the acting user or for an
 * authority, preparing and saving a reply, and reading reply details and a transaction serial.
 * Each action forwards its arguments to ITransEnquiryReplyAppService and wraps the result in
 * GetOk. Any exception is converted by DALTATOException.GetException. Post is the only action that
 * assigns LogData on the service before calling it.
 */
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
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
    public class TransactionEnquiryReplyController : DALTATOControllerBaseController
    {
        private readonly ITransEnquiryReplyAppService _appService;

        public TransactionEnquiryReplyController(IConfiguration configuration,
            IIntegrationManagerForCore integrationManager, ITransEnquiryReplyAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [DALTATOPermissionAction(2137)]
        [HttpPost]
        public async Task<IActionResult> Post(TransactionEnquiryReplySaveDto model)
        {
            try
            {
                // Only LogData is set here, with no SendMailData. Unlike the outgoing controller,
                // the model is not stamped with dates; Save receives it as posted, together with
                // ActionDate.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                var result = _appService.Save(model, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2136)]
        [HttpPost("GetAllTransactionEnquirySearch")]
        public async Task<IActionResult> GetAllTransactionEnquirySearch(TransactionSearch search)
        {
            try
            {
                // ActionBy from the base controller is passed along with the criteria, so the
                // service receives the acting user as part of the search.
                PagingResult<TransactionEnquiryGridDto> dto = _appService.GetTransEnquiryReplySerch(search, ActionBy);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2136)]
        [HttpPost("GetTransEnquiryByAuthority")]
        public async Task<IActionResult> GetTransEnquiryByAuthority(TransEnquirySearch search)
        {
            try
            {
                // Uses its own TransEnquirySearch model and passes no user, in contrast to the
                // search above that sends ActionBy.
                PagingResult<TransactionEnquiryGridDto> dto = _appService.GetTransEnquiryByAuthority(search);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2136)]
        [HttpGet("GetPrepareTransEnquiryReplyForSave")]
        public async Task<IActionResult> GetPrepareTransEnquiryReplyForSave(int? transactionEnquiryId)
        {
            try
            {
                // transactionEnquiryId is nullable, so a request without it reaches the service as
                // null.
                var result = _appService.GetPrepareTransEnquiryReplyForSave(transactionEnquiryId);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        /// <summary>
        /// This action and GetTransactionSerial declare no DALTATOPermissionAction attribute,
        /// unlike the other actions in this controller.
        /// </summary>
        [HttpGet("TransactionReplyDetails")]
        public async Task<IActionResult> TransactionReplyDetails(int? transactionEnquiryId)
        {
            try
            {
                var result = _appService.TransactionReplyDetails(transactionEnquiryId);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }


        [HttpGet("GetTransactionSerial")]
        public async Task<IActionResult> GetTransactionSerial(int notificationCode)
        {
            try
            {
                // Looks up by notificationCode alone, forwarding the value as received.
                var result = _appService.GetTransactionSerial(notificationCode);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

    }
}
