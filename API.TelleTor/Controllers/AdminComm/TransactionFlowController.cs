/*
 * Serves transaction replies and the lookups around them: history, comments, authorities,
 * authority images, details and pending checks. Each action forwards to ITransactionFlowAppService
 * and returns the result through GetOk. Write actions follow a fixed order. First they set LogData
 * and SendMailData on the service from the base controller's request values. Next they stamp
 * creation or modification dates on the incoming DTO from ActionDate. Last they call a save method
 * whose bool argument is true for creation and false for modification. The plain and AC
 * preparation endpoints share GetPrepareToSave through a flag, and any exception becomes a
 * response through DALTATOException.GetException.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using SharedKernel.Global.Exceptions;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using DALTATO.ApiCoreBase;
using BLL.TelleTor.IAppService.AdminComm;
using Models.TelleTor.AdminComm;
using DAL.TelleTor;
using SharedKernel.Global.Filters;
using Models.TelleTor;
using SharedKernel.Global.Helper;
using Microsoft.AspNetCore.Http;

namespace API.TelleTor.Controllers.AdminComm
{
    public class TransactionFlowController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Holds the single service instance used by every action. LogData and SendMailData are
        /// assigned on it before each write, so the write reads the values set for the current
        /// request.
        /// </summary>
        private readonly ITransactionFlowAppService _appService;

        public TransactionFlowController(IConfiguration configuration, IIntegrationManagerForCore integrationManager
            , ITransactionFlowAppService appService) : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        [HttpPut]
        [DALTATOPermissionAction(2031)]
        public async Task<IActionResult> Put(TransactionReplySaveDto model)
        {
            try
            {
                // Both properties must be set before Save runs. If this step is skipped, the
                // service keeps whatever values it held before this call.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);

                // Only the modification fields are stamped here; any creation fields on the model
                // stay as the client sent them.
                model.ModificationDate = ActionDate;
                // The Hijri value is converted from the same ActionDate, so both modification
                // fields describe the same moment.
                model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate, 0);
                // false selects the modification path of the shared Save method, while Post calls
                // it with true. ActionDate is also passed so the service receives the request time
                // directly.
                var result = _appService.Save(model, false, ActionDate);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2031)]
        [HttpPost]
        public async Task<IActionResult> Post(TransactionReplySaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // Creation fields are stamped from ActionDate; any modification fields are left as
                // sent.
                model.CreationDate = ActionDate;
                model.CreationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate, 0);
                // true marks this as a new reply, which is the counterpart of the false flag in
                // Put.
                bool result = _appService.Save(model,true, ActionDate);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2030)]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id, int ACMode)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // The service's Delete returns nothing to the controller here.
                _appService.Delete(id);

                // The response body is the OK status value itself, not a service result.
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2027)]
        [HttpPost("PrepareOpenIndex")]
        public async Task<IActionResult> PrepareOpenIndex(TransactionFlowSearch search)
        {
            try
            {
                // The search criteria go to the service together with ActionDate, so the service
                // gets the request time alongside the filters.
                var result = _appService.PrepareOpenIndex(search, ActionDate);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        /// <summary>
        /// This action and the read endpoints after it, up to CheckCanAddReply, carry no permission
        /// attribute.
        /// </summary>
        [HttpPost("GetIncomingTransactionRelated")]
        public async Task<IActionResult> GetIncomingTransactionRelated(TransactionFlowSearch searchTransFlow)
        {
            try
            {
                var result =_appService.GetIncomingTransactionRelated(searchTransFlow, ActionDate);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPost("GetPagingTransactionReplies")]
        public async Task<IActionResult> GetPagingTransactionReplies(TransactionFlowPagingSearch searchTransFlow)
        {
            try {
                // This is the only query here that takes the paging search type, and it passes no
                // ActionDate.
                var result = _appService.GetPagingTransactionReplies(searchTransFlow);
                return GetOk(result);
            }
            catch(Exception ex) {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPost("GetContentReplies")]
        public async Task<IActionResult> GetContentReplies(TransactionFlowSearch searchTransFlow)
        {
            try
            {
                // The endpoint name differs from the service method it calls, which is
                // ContentReplies.
                var result = _appService.ContentReplies(searchTransFlow, ActionDate);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        //get transactionHistory
        [HttpGet("GetTransactionHistories")]
        public async Task<IActionResult> GetTransactionHistories(int transactionCode)
        {
            try
            {
                // The transaction code is forwarded as received. No request time or log data is
                // passed.
                var result = _appService.GetTransactionHistories(transactionCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        //get transactionComment
        [HttpGet("GetEmpTransactionComments")]
        public async Task<IActionResult> GetEmpTransactionComments(int empTransactionCode)
        {
            try
            {
                // The argument is an employee-transaction code, not a transaction code, and this
                // endpoint always passes true as the second argument.
                var result = _appService.GetEmpTransactionComments(empTransactionCode, true);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        //GetTransactionAuthorities
        [HttpGet("GetTransactionAuthorities")]
        public async Task<IActionResult> GetTransactionAuthorities(int transactionCode)
        {
            try
            {
                // This follows the same forwarding pattern as the history lookup: the code goes in
                // as received and the result goes out through GetOk.
                var result =_appService.GetTransactionAuthorities(transactionCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        //GetTransactionAuthorityImageForTransactionFlow
        [HttpGet("GetTransactionAuthorityImageForTransactionFlow")]
        public async Task<IActionResult> GetTransactionAuthorityImageForTransactionFlow(int transactionCode)
        {
            try
            {
               // The image lookup for a transaction goes through the same pattern and takes only
               // the transaction code.
               var result =_appService.GetTransactionAuthorityImageForTransactionFlow(transactionCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetPrepareToSave")]
        public async Task<IActionResult> GetPrepareToSave(int transactionCode, int? id, byte locationCode)
        {
            try
            {
                // false and 0 select the non-AC variant. GetPrepareToSaveAC calls this same method
                // with true and the caller's userAuthorityCode. Because id is nullable, a request
                // without it still binds.
                var result = _appService.GetPrepareToSave(transactionCode, id, locationCode, ActionDate, false, 0);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPost("CheckCanAddReply")]
        public async Task<IActionResult> CheckCanAddReply(TransactionFlowSearch search)
        {
            try
            {
                // Only the search object is passed; no request time is sent.
                var result = _appService.CheckCanAddReply(search);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetPrepareReferralReply")]
        public async Task<IActionResult> GetPrepareReferralReply(int transactionReplyCode, byte locationCode, bool isMainLocation)
        {
            try
            {
                // locationCode and isMainLocation come straight from the request and go to the
                // service along with ActionDate.
                var result = _appService.GetPrepareReferralReply(transactionReplyCode, locationCode, isMainLocation, ActionDate);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPost("SaveReferralReply")]
        public async Task<IActionResult> SaveReferralReply(TransactionReplySaveDto model)
        {
            try
            {
                // Log and mail data are set even though this endpoint has no permission attribute.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // Unlike Post and Put, this action stamps no creation or modification date on the
                // model. The service receives only ActionDate.
                var result = _appService.SaveReferralReply(model, ActionDate);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetPrepareToSaveAC")]
        public async Task<IActionResult> GetPrepareToSaveAC(int transactionCode, int? id, byte locationCode, int userAuthorityCode)
        {
            try
            {
                // This shares GetPrepareToSave with the plain endpoint but passes true and the
                // caller-supplied userAuthorityCode in place of false and 0.
                var result = _appService.GetPrepareToSave(transactionCode, id, locationCode, ActionDate, true, userAuthorityCode);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPost("AddAC")]
        [DALTATOPermissionAction(2031)]
        public async Task<IActionResult> AddAC(TransactionReplySaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // This mirrors Post: creation fields are stamped from ActionDate before the AC
                // save.
                model.CreationDate = ActionDate;
                model.CreationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate, 0);
                // SaveAC takes the same bool convention as Save, so true here means creation.
                bool result = _appService.SaveAC(model, true, ActionDate);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpPut("EditAC")]
        [DALTATOPermissionAction(2031)]
        public async Task<IActionResult> EditAC(TransactionReplySaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // This mirrors Put, stamping only the modification fields.
                model.ModificationDate = ActionDate;
                model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate, 0);
                // false selects SaveAC's modification path.
                bool result = _appService.SaveAC(model, false, ActionDate);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetTransactionDetails")]
        public async Task<IActionResult> GetTransactionDetails(int transactionCode)
        {
            try
            {
                // The details are returned exactly as the service builds them.
                var result = _appService.GetTransactionDetails(transactionCode);

                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

    }
}
