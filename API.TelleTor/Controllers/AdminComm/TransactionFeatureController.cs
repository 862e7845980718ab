/*
 * Groups follow-up operations on transactions: finding authorities, sending a transaction image to
 * them, sending to authorities, closing, clearing, preparing and sending emails, and referring to
 * a main company. It also lists pending authorities and revokes referrals. Every action forwards
 * its inputs to ITransactionFeatureAppService and returns the result through GetOk, or returns
 * HttpStatusCode.OK when the call yields nothing. Write actions set the service's LogData first,
 * and several also set SendMailData. For the send, close and revoke actions, the menu code in the
 * log data is chosen from the transaction source instead of the base controller's MenuCode. This
 * files the log entry under either the outgoing-transaction or the outgoing-referral menu.
 */
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm;
using SharedKernel.Global;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;

namespace API.TelleTor.Controllers.AdminComm
{
    public class TransactionFeatureController : DALTATOControllerBaseController
    {
        private readonly ITransactionFeatureAppService _appService;

        public TransactionFeatureController(IConfiguration configuration,
            IIntegrationManagerForCore integrationManager, ITransactionFeatureAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        /// <summary>
        /// A read-only search with no permission attribute; the search model passes through and the
        /// service result is returned as is.
        /// </summary>
        [HttpPost("GetTransactionAuthorities")]
        public async Task<IActionResult> GetTransactionAuthorities(TransFeatureAuthoritySearchDto search)
        {
            try
            {
                var dto = _appService.GetTransactionAuthorities(search);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2059)]
        [HttpPost("GetAuthoritiesForSendTransactionImage")]
        public async Task<IActionResult> GetAuthoritiesForSendTransactionImage(TransFeatureTransImageSearchDto search)
        {
            try
            {
                var dto = _appService.GetAuthoritiesForSendTransactionImage(search);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2059)]
        [HttpPost("SendTransactionImageToAuthorities")]
        public async Task<IActionResult> SendTransactionImageToAuthorities(List<TransactionAuthorityImageDto> transactionAuthorities,
            byte currentLocationCode)
        {
            try
            {
                // Both log and mail data are set before the call. currentLocationCode travels as a
                // separate argument next to the list of TransactionAuthorityImageDto items.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);

                // The list is forwarded without any check here, so an empty list still reaches the
                // service.
                var result = _appService.SendTransactionImageToAuthorities(transactionAuthorities, currentLocationCode, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2060, 2060)]
        [HttpPost("SendToAuthoritiesSave")]
        public async Task<IActionResult> SendToAuthoritiesSave(TransFeatureSendToAuthoritiesSaveDto dto)
        {
            try
            {
                // Only an exact match with TransactionSource.Outgoing picks the
                // outgoing-transaction menu. Every other TransSource value falls to the
                // outgoing-referral menu, including values the enum does not name. For example, a
                // referral source and an unknown number both log under AdminComm_OutgoingReferral.
                SystemMenus winMenuCode = dto.TransSource == (int)TransactionSource.Outgoing ?
                    SystemMenus.AdminComm_OutgoingTransaction : SystemMenus.AdminComm_OutgoingReferral;

                // The chosen enum is cast to int and replaces the base controller's MenuCode in
                // the log data, for this call only.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, (int)winMenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);

                // ActionDate is passed so the service uses the same request timestamp the base
                // controller supplies to every action.
                var result = _appService.SendToAuthoritiesSave(dto, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2060, 2060)]
        [HttpPost("CloseTransaction")]
        public async Task<IActionResult> CloseTransaction(TransFeatureCloseTransactionSaveDto dto)
        {
            try
            {
                // Same source-to-menu choice as SendToAuthoritiesSave.
                SystemMenus winMenuCode = dto.TransSource == (int)TransactionSource.Outgoing ?
                    SystemMenus.AdminComm_OutgoingTransaction : SystemMenus.AdminComm_OutgoingReferral;

                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, (int)winMenuCode, WinUserName, IsAuditingDataEnabled);
                // Closing sets LogData but no SendMailData and yields no result, so the response
                // body is the OK status value.
                _appService.CloseTransaction(dto, ActionDate);

                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        /// <summary>
        /// Has no permission attribute; it clears by id and logs under the base controller's
        /// MenuCode.
        /// </summary>
        [HttpPost("ClearTransactions")]
        public async Task<IActionResult> ClearTransactions(int id)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.ClearTransactions(id);

                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        #region Email
        [HttpPost("GetPrepareSendEmail")]
        public async Task<IActionResult> GetPrepareSendEmail(TransFeatureSendEmailSearch dto)
        {
            try
            {
                // LogData is assigned but SendMailData is not; SaveSendEmail below is the action
                // that sets both.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                TransFeaturePrepareSendEmailDto prepareSendEmail = _appService.GetPrepareSendEmail(dto);
                return GetOk(prepareSendEmail);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [HttpPost("SaveSendEmail")]
        public async Task<IActionResult> SaveSendEmail(TransFeatureSendEmailSaveDto dto)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);

                // The service answers with a boolean, and that bool, not a status code, becomes
                // the response body.
                bool IsSent = _appService.SaveSendEmail(dto);
                return GetOk(IsSent);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }
        #endregion

        #region Authority Sent from

        [HttpGet("GetUserExportAuthorities")]
        public async Task<IActionResult> GetUserExportAuthorities(byte locationCode, int? transAuthorityCode, int? transactionCode, bool isDelegate)
        {
            try
            {
                // transAuthorityCode and transactionCode are nullable and reach the service as
                // null when left out; isDelegate is forwarded as given.
                var dto = _appService.GetUserExportAuthorities(locationCode, transAuthorityCode, transactionCode, isDelegate);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        #endregion Authority Sent from

        [HttpGet("GetPrepareReferralToMainCompany")]
        public async Task<IActionResult> GetPrepareReferralToMainCompany(int id, byte mainLocationCode, byte locationCode)
        {
            try
            {
                // Forwards the transaction id together with both the main location code and the
                // current location code.
                FeaturePrepareReferralMainCompanyDto result = _appService.GetPrepareReferralToMainCompany(id, mainLocationCode, locationCode);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        /// <summary>
        /// The route is SaveTransactionRelated rather than the method name, so clients call that
        /// path to save a referral to the main company.
        /// </summary>
        [DALTATOPermissionAction(2075, 2076)]
        [HttpPost("SaveTransactionRelated")]
        public async Task<IActionResult> SaveReferralToMainCompany(FeatureReferralMainCompanySaveDto dto)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);

                _appService.SaveReferralToMainCompany(dto, ActionDate);

                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                // Same exception handling as the other actions, with the awaited result held in a
                // local before it is returned.
                var a= await DALTATOException.GetException(exp);
                return a;
            }
        }

        #region Authority Assigned Transaction

        [HttpGet("GetPendingAuthorities")]
        public async Task<IActionResult> GetPendingAuthorities(int transactionCode)
        {
            try
            {
                // Lists pending authorities for one transaction code; no log or mail data is set
                // before this call.
                var dto = _appService.GetPendingAuthorities(transactionCode);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [HttpPost("RevokeTransactionReferral")]
        public async Task<IActionResult> RevokeTransactionReferral(int id, int transSource, int aCAuthorityCode, int userAuthorityCode, string notificationUrl)
        {
            try
            {
                // transSource is used only to pick the log menu and is not itself passed to
                // RevokeTransactionReferral.
                SystemMenus winMenuCode = transSource == (int)TransactionSource.Outgoing ?
                    SystemMenus.AdminComm_OutgoingTransaction : SystemMenus.AdminComm_OutgoingReferral;

                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, (int)winMenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);

                // The AC authority, the user's authority and notificationUrl are forwarded
                // unchanged along with ActionDate.
                _appService.RevokeTransactionReferral(id, aCAuthorityCode, userAuthorityCode, notificationUrl, ActionDate);

                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }
        #endregion Authority Assigned Transaction

        #region Pending Transaction Location


        [HttpPost("GetPendingTransactionLocation")]
        public async Task<IActionResult> GetPendingTransactionLocation(TransactionSearch search)
        {
            try
            {
                // Takes the same TransactionSearch model as the outgoing and archive searches and
                // returns the service result unchanged.
                var result = _appService.GetPendingTransactionLocation(search);

                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }
        #endregion Authority Assigned Transaction
    }
}
