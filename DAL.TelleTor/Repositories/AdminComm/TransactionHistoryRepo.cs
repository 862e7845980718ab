// ReSharper disable InconsistentNaming
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;

namespace DAL.TelleTor.Repositories.AdminComm;

public class TransactionHistoryRepo : ITransactionHistoryRepo<AcTransactionHistory>
{
    private TelleTorContext _context;

    public TransactionHistoryRepo(TelleTorContext context)
    {
        _context = context;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Disposes the context that was passed in, so that context must not be used after this
    /// repository is disposed. A second call does nothing because the field is cleared.
    /// </summary>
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
    public IQueryable<AcTransactionHistory> GetAllQueryable()
    {
        return _context.TransactionHistories.AsQueryable();
    }
    #endregion

    #region Get
    /// <summary>
    /// بازیابی آخرین وضعیت ارجاع نامه
    /// </summary>
    /// <param name="transactionCode"></param>
    /// <returns></returns>
    public int? GetLastAuthorityExportCodeByTransCode(int transactionCode)
    {
        // The newest history row is the one with the highest TransactionHistoryCode, and its
        // AuthorityExportCode is returned.
        return _context.TransactionHistories
            .Where(p => p.TransactionCode == transactionCode)
            .OrderByDescending(p => p.TransactionHistoryCode)
            .Select(p => p.AuthorityExportCode)
            .FirstOrDefault();
    }
    public int? GetTransactionStatus(int transactionCode)
    {
        // Unlike the method above, this picks the latest row by ChangeDate. If two rows share the
        // same date, the database decides which one is returned.
        return _context.TransactionHistories
            .Where(p => p.TransactionCode == transactionCode)
            .OrderByDescending(p => p.ChangeDate)
            .Select(x => x.TransactionStatusCode)
            .FirstOrDefault();
    }
    #endregion

    #region Add
    /// <summary>
    /// برای ایجاد سابقه جدید
    /// </summary>
    /// <param name="entities"></param>
    public void AddRangeHistories(List<AcTransactionHistory> entities)
    {
        // The rows are only staged on the context and reach the database when the caller saves.
        _context.TransactionHistories.AddRange((entities));
    }
    /// <summary>
    /// برای ایجاد سابقه جدید
    /// </summary>
    /// <param name="entity"></param>
    public void Add(AcTransactionHistory entity)
    {
        _context.TransactionHistories.Add(entity);
    }
    #endregion
}
