/*
 * Defines the outgoing transaction service contract: paged search, preparing and saving, delete by
 * id and mode, and an A C region with separate prepare and save members plus an authority user
 * lookup.
 */
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface IOutgoingTransactionAppService : ILogData, ISendMailData
{
    PagingResult<TransactionGridDto> GetOutgoingTransactions(TransactionSearch search, DateTime date);
    TransactionPrepareSaveDto GetPrepareToSave(int? id, byte locationCode, DateTime dateTime);
    bool Save(TransactionSaveDto model, bool isNew, DateTime dateTime);
    void Delete(int id, int ACMode);

    #region A C

    /// <summary>
    /// Takes isExternal and an authority code, which GetPrepareToSave lacks.
    /// </summary>
    TransactionPrepareSaveDto GetPrepareToSaveAC(int? id, byte locationCode, bool isExternal, int authorityCode, DateTime dateTime);
    bool SaveAC(TransactionSaveDto model, bool isNew, DateTime dateTime);

    List<SecurityUserDto> GetAuthorityUsers(int authorityCode);

    #endregion
}
