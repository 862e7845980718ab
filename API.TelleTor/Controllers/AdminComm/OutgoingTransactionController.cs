/*
 * Exposes HTTP endpoints that create, edit, delete and look up outgoing transactions, handing each
 * request to the injected IOutgoingTransactionAppService and wrapping its result with GetOk. Write
 * actions first copy request context from the base controller onto the service's LogData and
 * SendMailData: IP address, acting user, menu code, Windows user name, auditing flag and mail
 * flags. They then stamp the model with ActionDate and its Hijri form before saving. The regular
 * and AC paths differ only in calling Save or SaveAC, with isNew telling an insert from an update.
 * Every action catches any exception and returns what DALTATOException.GetException produces. The
 * await on that helper is the only asynchronous step, since the service calls themselves run
 * synchronously.
 */
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using SharedKernel.Global.Helper;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using System.Net;

namespace API.TelleTor.Controllers.AdminComm
{
    public class OutgoingTransactionController : DALTATOControllerBaseController
    {
        /// <summary>
        /// One service instance per controller; each write action overwrites its LogData and
        /// SendMailData properties before calling into it.
        /// </summary>
        private readonly IOutgoingTransactionAppService _appService;

        public OutgoingTransactionController(IConfiguration configuration,
            IIntegrationManagerForCore integrationManager, IOutgoingTransactionAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        #region Transaction

        [DALTATOPermissionAction(2021, 2023)]
        [HttpPut]
        public async Task<IActionResult> Put(TransactionSaveDto model)
        {
            try
            {
                // LogData and SendMailData are assigned before Save, so both are already set on
                // the service when the save runs; every write action repeats these assignments for
                // its own request.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // Only the modification stamp is set here. The Gregorian and Hijri values come
                // from the same ActionDate, so both describe one instant, and that same ActionDate
                // is also passed to Save.
                model.ModificationDate = ActionDate;
                model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);
                // isNew: false selects the update path of Save; Post below passes true for the
                // insert path.
                var result = _appService.Save(model, isNew: false, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2020, 2023)]
        [HttpPost]
        public async Task<IActionResult> Post(TransactionSaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // Post stamps CreationDate rather than ModificationDate, but otherwise matches Put
                // step for step.
                model.CreationDate = ActionDate;
                model.CreationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);
                var result = _appService.Save(model, isNew: true, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2022)]
        [HttpDelete]
        public async Task<IActionResult> Delete(int id, int ACMode)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Only LogData is set for a delete; no SendMailData is assigned, and ACMode is
                // forwarded to the service untouched alongside id.
                _appService.Delete(id, ACMode);
                // Delete returns nothing, so the response body is the HttpStatusCode.OK value
                // itself.
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }
        #endregion transaction

        #region AC

        [DALTATOPermissionAction(2023)]
        [HttpGet("GetPrepareToSaveAC")]
        public async Task<IActionResult> GetPrepareToSaveAC(int? id, byte locationCode, bool isExternal, int authorityCode)
        {
            try
            {
                // id is nullable, so the request may leave it out and the service then receives
                // null; location, external flag and authority code pass through as given.
                var result = _appService.GetPrepareToSaveAC(id, locationCode, isExternal, authorityCode, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }


        [DALTATOPermissionAction(2023)]
        [HttpPut("EditACOutgoingTransaction")]
        public async Task<IActionResult> EditACOutgoingTransaction(TransactionSaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                model.ModificationDate = ActionDate;
                model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);
                // Same stamping as Put, but routed through SaveAC instead of Save.
                var result = _appService.SaveAC(model, isNew: false, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2023)]
        [HttpPost("AddACOutgoingTransaction")]
        public async Task<IActionResult> AddACOutgoingTransaction(TransactionSaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                model.CreationDate = ActionDate;
                model.CreationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);
                // Insert counterpart of EditACOutgoingTransaction, with isNew: true and the
                // creation stamp set.
                var result = _appService.SaveAC(model, isNew: true, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        #endregion AC

        [DALTATOPermissionAction(2057)]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetAllSearch(TransactionSearch search)
        {
            try
            {
                // The criteria arrive through a POST as a request model; the PagingResult of
                // TransactionGridDto rows goes to GetOk unchanged.
                PagingResult<TransactionGridDto> dto = _appService.GetOutgoingTransactions(search, ActionDate);
                return GetOk(dto);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        [DALTATOPermissionAction(2023)]
        [HttpGet("GetPrepareToSave")]
        public async Task<IActionResult> GetPrepareToSave(int? id, byte locationCode)
        {
            try
            {
                // Non-AC counterpart of GetPrepareToSaveAC, taking only the optional id and the
                // location code.
                var result = _appService.GetPrepareToSave(id, locationCode, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp);
            }
        }

        #region Authority Assigned Transaction

        /// <summary>
        /// Declares no DALTATOPermissionAction of its own, unlike the actions above, and only reads
        /// users by authority code.
        /// </summary>
        [HttpGet("GetAuthorityUsers")]
        public async Task<IActionResult> GetAuthorityUsers(int authorityCode)
        {
            try
            {
                var result = _appService.GetAuthorityUsers(authorityCode);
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
