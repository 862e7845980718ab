/*
 * Defines the transaction type service contract; GetTransactionTypes is overloaded with and
 * without an employee code, alongside paged search, listing, lookup, delete and save.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface ITransactionTypeAppService : ILogData
{
    PagingResult<TransactionTypeDto> GetAllSearch(PagingRequest pagingRequest);

    List<TransactionTypeDto> GetAll();

    TransactionTypeDto GetById(int id);

    List<TransactionTypeDto> GetTransactionTypes();
    List<TransactionTypeDto> GetTransactionTypes(int employeeCode);

    int Delete(int id);

    int Save(TransactionTypeDto model, int id = 0);
}
