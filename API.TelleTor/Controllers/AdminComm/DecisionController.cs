/*
 * Handles decision records through fetch by id, search, create, update, delete, and helper lookups
 * for locations, authorities, the next serial number and a detail view. Writes share one pattern.
 * The audit-log and mail settings are built from the base controller's request values and assigned
 * to IDecisionAppService before Save or Delete runs, because those calls receive only the model or
 * the id. Create and update both go through Save and differ only in its boolean flag and in update
 * stamping the modification date first. Permission attributes are declared on the by-id read, the
 * search and the three writes.
 */
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using Microsoft.AspNetCore.Mvc;
using Models.TelleTor.AdminComm;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using SharedKernel.Global.Helper;
using DALTATO.ApiCoreBase;

namespace API.TelleTor.Controllers.AdminComm
{
    public class DecisionController : DALTATOControllerBaseController
    {
        private readonly IDecisionAppService _appService;

        public DecisionController(IConfiguration configuration, DALTATO.Integration.IIntegrationManagerForCore integrationManager, IDecisionAppService appService)
  : base(configuration, integrationManager)
        {
            // Because the log and mail settings are assigned as properties on this shared
            // instance, each write action sets them again before calling the service.
            _appService = appService;
        }

        /// <summary>
        /// Same permission code as GetAllSearch. Put and Post share another code, and Delete has
        /// its own.
        /// </summary>
        [DALTATOPermissionAction(2040)]
        [HttpGet("{id}")]
        public async Task<IActionResult> Get(int id)
        {
            try
            {
                var result = _appService.GetById(id);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [DALTATOPermissionAction(2044)]
        [HttpPut]
        public async Task<IActionResult> Put(DecisionSaveDto model)
        {
            try
            {
                // Both properties must be set before Save, since Save's own parameters carry only
                // the model and the flag.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // On update, the modification date is the server action date and its Hijri
                // equivalent; the decision date stays as the model carries it.
                model.ModificationDate = ActionDate;
                model.ModificationDateHijri = DateUtilities.ConvertDateToHijri(ActionDate, 0);
                // Passes false where Post passes true. Together with the two dates stamped above,
                // this flag is the only difference between the two calls.
                bool result = _appService.Save(model, false);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [DALTATOPermissionAction(2044)]
        [HttpPost]
        public async Task<IActionResult> Post(DecisionSaveDto model)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                // No modification date is set here, unlike Put, so whatever the model carries
                // reaches Save unchanged.
                bool result = _appService.Save(model, true);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [DALTATOPermissionAction(2043)]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // The log and mail settings are set again here even though Delete receives only
                // the id, so the service has them for this request.
                _appService.SendMailData = HeaderData.SendMailData(IsSendMail, IsGeneralPassword);
                _appService.Delete(id);
                // The body is HttpStatusCode.OK rather than a service result, since Delete's
                // return value, if any, is not captured.
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [DALTATOPermissionAction(2040)]
        [HttpPost("GetAllSearch")]
        public async Task<IActionResult> GetAllSearch(DecisionSearch search)
        {
            try
            {
                var result = _appService.GetDecisions(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// This action and the three after it declare no DALTATOPermissionAction attribute.
        /// </summary>
        [HttpPost("GetDecisionLocations")]
        public async Task<IActionResult> GetDecisionLocations(DecisionCustomSearch search)
        {
            try
            {
                var result = _appService.GetDecisionLocations(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpPost("GetDecisionAuthorities")]
        public async Task<IActionResult> GetDecisionAuthorities(DecisionCustomSearch search)
        {
            try
            {
                var result = _appService.GetDecisionAuthorities(search);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }

        [HttpGet("GetNextDecisionSerial")]
        public async Task<IActionResult> GetNextDecisionSerial(int decisionTypeCode, byte decisionYear, int locationCode)
        {
            try
            {
                // decisionYear is a byte, so only values from 0 to 255 can bind. All three values
                // are forwarded unchanged for the service to compute the serial.
                var result = _appService.GetNextDecisionSerial(decisionTypeCode, decisionYear, locationCode);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
        [HttpGet("GetDecisionDetailAndMarkAsRead/{id}")]
        public async Task<IActionResult> GetDecisionDetailAndMarkAsRead(int id)
        {
            try
            {
                // Unlike Get, this passes the inherited ActionDate along with the id, so the
                // service receives the request time as well.
                var result = _appService.GetDecisionDetailAndMarkAsRead(id, ActionDate);
                return GetOk(result);
            }
            catch (Exception exp)
            {
                return await DALTATOException.GetException(exp).ConfigureAwait(false);
            }
        }
    }
}
