/*
 * Replaces the set of transactions related to a given transaction by staging deletes and inserts
 * on the TelleTorContext passed in, which the caller must then save.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.IRepositories.AdminComm;

namespace DAL.TelleTor.Repositories.AdminComm;

public class TransactionRelatedRepo : ITransactionRelatedRepo<AcTransactionRelated>
{
    private TelleTorContext _context;

    public TransactionRelatedRepo(TelleTorContext context)
    {
        _context = context;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
            return;

        if (_context == null)
            return;

        _context.Dispose();
        _context = null;
    }
    #region Queryable
    public IQueryable<AcTransactionEnquiryReply> GetAllQueryable()
    {
        return _context.AcTransactionEnquiryReplies.AsQueryable();
    }
    #endregion

    #region Add

    public void SaveTransactionRelated(List<AcTransactionRelated> transactionRelList, int transactionCode)
    {
        // Every existing relation of the transaction is loaded and removed before the new list is
        // added, so the call replaces the set rather than merging into it. An empty list clears
        // the relations. The parameter, not the items, decides which rows are removed.
        List<AcTransactionRelated> transactionRelatedList = _context.AcTransactionRelated
            .Where(p => p.TransactionCode == transactionCode)
            .ToList(); 
        _context.AcTransactionRelated.RemoveRange(transactionRelatedList);
        _context.AcTransactionRelated.AddRange(transactionRelList);

    }
    #endregion
}
