/*
 * Exposes HTTP endpoints over employee transactions: create, read, update and delete by id, a
 * search, history and detail reads, and the close, accept, update-request and receiving steps.
 * Every action is a thin pass-through to the injected IEmpTransactionAppService, whose return
 * value goes to GetOk, while any exception is handed to DALTATOException.GetException and its
 * awaited result is returned instead. Write actions first copy request values inherited from
 * DALTATOControllerBaseController onto the service's LogData and, for most, SendMailData, then
 * stamp ActionDate and its Hijri form onto the incoming model where needed, and only then call the
 * service. The service calls themselves are synchronous; the only awaited step is the error path.
 */
using BLL.TelleTor.IAppService.AdminComm;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using SharedKernel.Global.Helper;

namespace API.TelleTor.Controllers.AdminComm
{
    /// <summary>
    /// Actions reach IPAddress, ActionBy, MenuCode, WinUserName, ActionDate and the mail and
    /// auditing flags through inherited members, not through parameters.
    /// </summary>
    public class EmpTransactionController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Set once by the constructor; each write action assigns LogData and SendMailData on this
        /// same instance, so those properties carry request state from the assignment to the call
        /// that follows it.
        /// </summary>
        private readonly IEmpTransactionAppService _appService;

        public EmpTransactionController(IConfiguration configuration, IIntegrationManagerForCore integrationManager,
            IEmpTransactionAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        #region CRUD

        /// <summary>
        /// Read-only action: unlike the write actions, it assigns neither LogData nor SendMailData
        /// before calling the service.
        /// </summary>
        [DALTATOPermissionAction((int)MenuCodeEnum.EmpTransaction)]
        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(int id)
        {
            // Every action here has this shape: a synchronous service call inside try, and on any
            // exception the awaited DALTATOException.GetException result becomes the response.
            try
            {
                var model = _appService.GetById(id);
                return GetOk(model);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.AddEditEmpTransaction)]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put(EmpTransactionDto model, int id)
        {
            try
            {
                // LogData is a property on the service rather than an argument to Edit, so it must
                // be assigned before the call for the call to see this request's IP, user, menu
                // code, Windows user name and auditing flag.
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // The modifier and modification time come from the server-side ActionBy and
                // ActionDate, overwriting whatever the client put in these fields.
                model.ModifiedBy = ActionBy;
                model.ModificationDate = ActionDate;
                // Unlike Post, the Hijri value here is converted from the full ActionDate, not
                // from ActionDate.Date.
                model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate);
                var result = _appService.Edit(model);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.AddEditEmpTransaction)]
        [HttpPost]
        public async Task<IActionResult> Post(EmpTransactionDto model)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // CreationDate keeps the full ActionDate while the Hijri value is converted from
                // ActionDate.Date, so the time of day is dropped only from the Hijri form.
                model.CreationDate = ActionDate;
                model.CreationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate.Date);
                var result = _appService.Add(model);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.DeleteEmpTransaction)]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                // Delete assigns LogData but leaves SendMailData unassigned in this action.
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.Delete(id);
                // Delete returns nothing, so the HttpStatusCode.OK enum value itself is passed to
                // GetOk as the payload.
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        #endregion

        #region Other Functions

        /// <summary>
        /// Uses the EmpTransactions menu code, distinct from the EmpTransaction code on GetById;
        /// all filters travel in the posted EmpTransactionSearchDto.
        /// </summary>
        [DALTATOPermissionAction((int)MenuCodeEnum.EmpTransactions)]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetAllSearch(EmpTransactionSearchDto search)
        {
            try
            {
                var result = _appService.GetEmpTransactionsSearch(search);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Carries no DALTATOPermissionAction attribute, and takes the transaction code as
        /// transCode rather than id.
        /// </summary>
        [HttpGet("GetEmpTransactionHistories_Read")]
        public async Task<IActionResult> GetEmpTransactionHistories_Read(int transCode)
        {
            try
            {
                var result = _appService.GetEmpTransactionHistory(transCode);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.AmendEmpTransaction)]
        [HttpGet("CloseTransaction")]
        public async Task<IActionResult> CloseTransaction(int id, string comment)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Both the Gregorian ActionDate and its Hijri conversion are passed as arguments,
                // so the service receives the closing time from the controller's clock.
                _appService.CloseTransaction(id, comment, ActionDate, DateUtilities.ConvertDateToHijri(ActionDate));
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.EmpTransactions)]
        [HttpGet("GetTransactionDetail")]
        public async Task<IActionResult> GetTransactionDetail(int id, bool isReferral = false)
        {
            try
            {
                // isReferral is false when the caller omits it and is forwarded unchanged.
                var result = _appService.GetTransactionDetail(id, isReferral);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.AmendEmpTransaction)]
        [HttpPost("AcceptTransaction")]
        public async Task<IActionResult> AcceptTransaction(AcceptTransactionDto dto)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // dto.Date is overwritten with the server's ActionDate, so any date the client
                // sends in AcceptTransactionDto is discarded.
                dto.Date = ActionDate;
                _appService.AcceptTransaction(dto);
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Carries no permission attribute and assigns no LogData; it returns whatever the service
        /// prepares for the given empTransactionCode.
        /// </summary>
        [HttpGet("PrepareUpdateTransaction")]
        public async Task<IActionResult> PrepareUpdateTransaction(int empTransactionCode)
        {
            try
            {
                var result = _appService.PrepareUpdateTransaction(empTransactionCode);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [DALTATOPermissionAction((int)MenuCodeEnum.AmendEmpTransaction)]
        [HttpPost("UpdateTransaction")]
        public async Task<IActionResult> UpdateTransaction(AcceptTransactionDto dto)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // UpdateTransaction reuses AcceptTransactionDto and follows the same order as
                // AcceptTransaction: log and mail data, then Date from ActionDate, then the call.
                dto.Date = ActionDate;
                _appService.UpdateTransaction(dto);
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Guarded by AddEditEmpTransaction rather than AmendEmpTransaction, and the controller
        /// stamps no date on the UpdateTransactionDto.
        /// </summary>
        [DALTATOPermissionAction((int)MenuCodeEnum.AddEditEmpTransaction)]
        [HttpPost("RequestUpdate")]
        public async Task<IActionResult> RequestUpdate(UpdateTransactionDto dto)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                _appService.RequestUpdate(dto);
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Has no permission attribute but still assigns LogData; the receiving time passed to the
        /// service is ActionDate.
        /// </summary>
        [HttpPost("UpdateTransactionHistoryReceiving")]
        public async Task<IActionResult> UpdateTransactionHistoryReceiving(int id)
        {
            try
            {
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.UpdateTransactionHistoryReceiving(id, ActionDate);
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        /// <summary>
        /// Shares the EmpTransactions menu code with GetTransactionDetail but takes no isReferral
        /// flag.
        /// </summary>
        [DALTATOPermissionAction((int)MenuCodeEnum.EmpTransactions)]
        [HttpGet("GetTransactionMinDetail")]
        public async Task<IActionResult> GetTransactionMinDetail(int id)
        {
            try
            {
                var result = _appService.GetTransactionMinDetail(id);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        #endregion
    }
}
