/*
 * Defines the transaction status service contract: paged and full listings, lookup by id, save,
 * and a separate filtered list; it declares no delete member.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface ITransactionStatusAppService : ILogData
{
    PagingResult<TransactionStatusDto> GetAllSearch(PagingRequest pagingRequest);
    List<TransactionStatusDto> GetAll();
    TransactionStatusDto GetById(int id);
    int Save(TransactionStatusDto model, int id = 0);

    List<TransactionStatusDto> GetTransactionStatusesFilterd();
}
