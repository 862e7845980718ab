/*
 * Defines the transaction notes contract: notes by transaction and creator, lookup by id, and a
 * void save with an optional id.
 */
using Models.TelleTor.AdminComm;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface ITransactionNotesAppService : ILogData
{
    List<TransactionNotesDto> GetTransactionNotes(int transactionCode, int createdBy);

    TransactionNotesDto GetById(int id);

    void Save(TransactionNotesDto model, int id = 0);
}
