/*
 * Defines the transaction category service contract: paged search, lookup by id, a full list, save
 * with an optional id defaulting to 0, and delete by id.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IAcTransactionCategoryAppService : ILogData
{
    PagingResult<TransactionCategoryDto> GetAllSearch(PagingRequest pagingRequest);

    TransactionCategoryDto GetById(int id);

    List<TransactionCategoryDto> GetTransactionCategoriesList();

    int Save(TransactionCategoryDto model, int id = 0);

    int Delete(int id);
}
