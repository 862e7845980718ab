/*
 * Stores and reads the links between a transaction and the authorities it is addressed to, through
 * the AcTransactionAuthorities set of the TelleTorContext passed in. Writes are only staged on
 * that context, so the caller must save changes on the same context. Dispose disposes that context
 * too.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;

namespace DAL.TelleTor.Repositories.AdminComm;

public class TransactionAuthorityRepo : ITransactionAuthorityRepo<AcTransactionAuthority>
{
    private TelleTorContext _context;

    public TransactionAuthorityRepo(TelleTorContext context)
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
    public IQueryable<AcTransactionAuthority> GetAllQueryable()
    {
        return _context.AcTransactionAuthorities.AsQueryable();
    }
   
  

    /// <summary>
    /// True only when a row links this exact transaction and authority pair; both filters run as a
    /// single query.
    /// </summary>
    public bool IsAuthorityExistInTransaction(int transactionCode, int authorityCode)
    {
        return _context.AcTransactionAuthorities.Where(p =>
                p.TransactionCode == transactionCode)
            .Any(p => p.AuthorityCode == authorityCode);
    }
    #endregion

    #region Add
    /// <summary>
    /// برای ذخیره گیرندگان پاسخ
    /// </summary>
    /// <param name="transactionAuthorities"></param>
    /// <param name="locationCode">مانند شعبه و دفتر </param>
    public void SaveTransactionAuthorities(List<AcTransactionAuthority> transactionAuthorities, int locationCode)
    {
        // Only the first item's transaction code decides which rows are removed, so the list must
        // not be empty. An empty list throws here before anything is removed.
        int transactionCode = transactionAuthorities[0].TransactionCode;

        // حذف لیست گیرندگان نامه و ادخال گیرندگان جدید
        _context.AcTransactionAuthorities.RemoveRange(_context.AcTransactionAuthorities.Where(p =>
            p.TransactionCode == transactionCode && p.AuthorityCodeNavigation.LocationCode == locationCode));
        // Only links whose authority belongs to the given location are replaced; links in other
        // locations stay. For example, transaction 7 with recipients in locations 1 and 2, saved
        // with locationCode 1, keeps its location-2 rows.
        _context.AcTransactionAuthorities.AddRange(transactionAuthorities);

    }
    #endregion

    #region Get
    /// <summary>
    /// برای دریافت گیرندگان نامه 
    /// </summary>
    /// <param name="transactionCode"></param>
    /// <returns></returns>
    public List<AcTransactionAuthority> GetTransAuthoritiesByTransactionCode(int transactionCode)
    {
        // Each link is loaded with its authority navigation, so callers can read authority details
        // without extra queries.
        return _context
            .AcTransactionAuthorities.Include(p => p.AuthorityCodeNavigation)
            .Where(p => p.TransactionCode == transactionCode)
            .ToList();
    }
    /// <summary>
    /// برای دریافت مراجع مجاز مکاتبه
    /// </summary>
    /// <param name="transactionCode"></param>
    /// <returns></returns>
    public List<int> GetTransactionAuthoritiesIdz(int transactionCode)
    {
        // Returns only the authority codes, and an empty list when the transaction has no links.
        return _context
            .AcTransactionAuthorities
            .Where(p => p.TransactionCode == transactionCode)
            .Select(p => p.AuthorityCode)
            .ToList();
    }
    #endregion
}
