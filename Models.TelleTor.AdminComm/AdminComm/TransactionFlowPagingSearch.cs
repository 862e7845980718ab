/*
 * Adds a PagingRequest to the transaction flow search criteria so that results can be paged.
 */
using DALTATO.ExtensionMethods.Paging;

namespace Models.TelleTor.AdminComm;

public  class  TransactionFlowPagingSearch : TransactionFlowSearch
{
    public PagingRequest PagingRequest { set; get; } = null!;
}
