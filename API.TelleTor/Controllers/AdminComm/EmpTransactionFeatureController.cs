/*
 * Serves referral, attachment and comment operations on employee transactions by forwarding each
 * request to IEmpTransactionFeatureAppService and returning the result through GetOk. Errors
 * become responses by awaiting DALTATOException.GetException, the only asynchronous step. The
 * single write action sets LogData and SendMailData on the service before saving, and both
 * referral calls receive the controller's ActionDate.
 */
using BLL.TelleTor.IAppService.AdminComm;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;

namespace API.TelleTor.Controllers.AdminComm
{
    /// <summary>
    /// None of these actions carries a DALTATOPermissionAction attribute.
    /// </summary>
    public class EmpTransactionFeatureController : DALTATOControllerBaseController
    {
        private readonly IEmpTransactionFeatureAppService _appService;

        public EmpTransactionFeatureController(IConfiguration configuration, IIntegrationManagerForCore integrationManager,
            IEmpTransactionFeatureAppService appService)
            : base(configuration, integrationManager)
        {
            _appService = appService;
        }


        [HttpGet("GetPrepareEmpTransactionReferral")]
        public async Task<IActionResult> GetPrepareEmpTransactionReferral(int id, byte locationCode)
        {
            try
            {
                // The server-side ActionDate is passed along with id and locationCode rather than
                // taken from the client.
                var result = _appService.GetPrepareEmpTransactionReferral(id, locationCode, ActionDate);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [HttpGet("GetEmpTransactionAttachments")]
        public async Task<IActionResult> GetEmpTransactionAttachments(int empTransactionCode)
        {
            try
            {
                var result = _appService.GetEmpTransactionAttachments(empTransactionCode);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [HttpGet("GetEmpTransactionComments")]
        public async Task<IActionResult> GetEmpTransactionComments(int id, bool? isVisible)
        {
            try
            {
                // isVisible is nullable, so callers may omit it and the null is forwarded as is.
                var result = _appService.GetEmpTransactionComments(id, isVisible);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }

        [HttpPost("SaveEmpTransactionReferral")]
        public async Task<IActionResult> SaveEmpTransactionReferral(TransactionSaveDto model)
        {
            try
            {
                // Both properties live on the service instance instead of being passed to the
                // save, so they must be assigned before SaveEmpTransactionReferral is called.
                _appService.LogData = DAL.TelleTor.HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = DAL.TelleTor.HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                var result = _appService.SaveEmpTransactionReferral(model, ActionDate);
                return GetOk(result);
            }
            catch (Exception exception)
            {
                return await DALTATOException.GetException(exception);
            }
        }
    }
}
