/*
 * Defines a single paged query for archived transactions; it does not inherit ILogData.
 */
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface ITransactionArchiveAppService
{
    PagingResult<ArchivedTransactionDto> GetArchivedTransactions(TransactionSearch search);
}
