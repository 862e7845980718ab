/*
 * Provides endpoints to read, create, update and list notes attached to transactions through
 * ITransactionNotesAppService. Create and update take the audit menu code from the note's
 * SourcePage rather than the request's MenuCode. They put that code into the service's LogData
 * before calling Save. Any exception is turned into a response by DALTATOException.GetException.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using SharedKernel.Global;
using SharedKernel.Global.Exceptions;
using DALTATO.Integration;
using BLL.TelleTor.IAppService.AdminComm;
using Models.TelleTor.AdminComm;
using DAL.TelleTor;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;

namespace API.TelleTor.Controllers.AdminComm
{
    public class TransactionNotesController : DALTATOControllerBaseController
    {

        /// <summary>
        /// Holds the service shared by all actions. Its LogData is assigned before each save.
        /// </summary>
        private readonly ITransactionNotesAppService _appService;

        public TransactionNotesController(ITransactionNotesAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) 
            : base(configuration, integrationManager) 
        {
            _appService = appService;
        }

        [DALTATOPermissionAction(2005)]
        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(int id)
        {
            try
            {
                // This returns the single note found for the route id.
                var model = _appService.GetById(id);
                return GetOk(model);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2004,2007)]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] TransactionNotesDto model)
        {
            try
            {
                // SourcePage 1 selects the external-transactions menu, and any other value, such
                // as 0 or 2, selects the internal one.
                var menuCode = model.SourcePage == 1 ? SystemMenus.AdminCommExternalTransactions : SystemMenus.AdminCommInternalTransactions;
                // The chosen enum value is cast to int and replaces the base controller's MenuCode
                // in the log data.
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, (int)menuCode, WinUserName, IsAuditingDataEnabled);
                // 0 is passed as the id here, while Put passes the route id. Save's result is
                // discarded, so the caller gets only the OK status value.
                _appService.Save(model, 0);

                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [DALTATOPermissionAction(2005,2007)]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put([FromBody] TransactionNotesDto model,int id)
        {
            try
            {
                // Put uses the same SourcePage rule as Post, so edits are logged under the same
                // menu as creation.
                var menuCode = model.SourcePage == 1 ? SystemMenus.AdminCommExternalTransactions : SystemMenus.AdminCommInternalTransactions;
                _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, (int)menuCode, WinUserName, IsAuditingDataEnabled);
                _appService.Save(model, id);

                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }

        [HttpGet("GetAllByTransactionCode")]
        public async Task<IActionResult> GetAllByTransactionCode(int transactionCode)
        {
            try
            {
                // The base controller's ActionBy value is passed together with the transaction
                // code.
                var result = _appService.GetTransactionNotes(transactionCode, ActionBy);
                return GetOk(result);
            }
            catch (Exception ex)
            {
                return await DALTATOException.GetException(ex);
            }
        }





    }
}
