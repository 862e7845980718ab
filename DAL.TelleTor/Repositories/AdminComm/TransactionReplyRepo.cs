/*
 * Reads and writes replies to a transaction together with their files and histories, and records
 * which authorities and locations a transaction has been exported to. Writes are only staged on
 * the TelleTorContext passed in, so the caller must save. Edit and ReferralReply load the stored
 * reply themselves and copy the incoming values onto it. Delete and
 * UpdateTransactionReplyStatusCode act on the entity they are given, so Delete needs an entity
 * whose files and histories are loaded, as GetById provides.
 */
using SharedKernel.Global.Helper;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;

namespace DAL.TelleTor.Repositories.AdminComm;

public class TransactionReplyRepo : ITransactionReplyRepo<AcTransactionReply>
{
    private TelleTorContext _context;

    public TransactionReplyRepo(TelleTorContext context)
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
    public IQueryable<AcTransactionReply> GetAllQueryable()
    {
        return _context.AcTransactionReplies.AsQueryable();
    }
    #endregion

    #region Get
    public AcTransactionReply GetById(int id)
    {
        // Single throws when no reply has this code. Files and histories are included, and Delete
        // relies on them being loaded.
        return _context.AcTransactionReplies
            .Include(p => p.TransactionReplyFiles)
            .Include(p => p.AcTransactionHistories)
            .Single(p => p.TransactionReplyCode == id);
    }
    #endregion

    #region Add
    public void Add(AcTransactionReply entity)
    {
        // Only the latest reply, the one with the highest TransactionReplyCode for the
        // transaction, is compared. An identical older reply does not block the add.
        var lastReply = _context.AcTransactionReplies
            .Where(x => x.TransactionCode == entity.TransactionCode)
            .OrderByDescending(x => x.TransactionReplyCode)
            .FirstOrDefault(); 
        // A repeat of the latest reply (same creator, authority and body) is silently skipped, so
        // a double submit adds one reply only.
        if (lastReply != null && lastReply.CreatedBy == entity.CreatedBy && lastReply.AuthorityCode == entity.AuthorityCode && lastReply.ReplyBody == entity.ReplyBody) return;
        _context.AcTransactionReplies.Add(entity);
    }
    #endregion

    #region Update
    public void UpdateTransactionReplyStatusCode(AcTransactionReply entity, int statusCode)
    {
        entity.ReplyStatusCode = statusCode;
        // The whole entity is marked modified, so every column is written on save, not only the
        // status. An untracked entity becomes tracked here.
        _context.Entry(entity).State = EntityState.Modified;
    }
    public void Edit(AcTransactionReply entity, List<AcTransactionHistory> transactionHistories)
    {
        // The stored reply is loaded and tracked. SetValues copies only scalar properties from the
        // incoming entity, so the file and history collections are handled separately below.
        AcTransactionReply updated = _context.AcTransactionReplies
            .Include(p => p.TransactionReplyFiles)
            .Single(p => p.TransactionReplyCode == entity.TransactionReplyCode);
        _context.Entry(updated).CurrentValues.SetValues(entity);

        // All current files of the reply are deleted and the incoming files added, so the incoming
        // list is the complete new set. An empty list leaves the reply without files.
        _context.TransactionReplyFiles.RemoveRange(updated.TransactionReplyFiles
            .Where(p => p.TransactionReplyCode == entity.TransactionReplyCode)
            .ToList());
        updated.TransactionReplyFiles.AddRange(entity.TransactionReplyFiles);

        // History rows are appended; existing ones are kept.
        updated.AcTransactionHistories.AddRange(transactionHistories);
    }

    public int GetLastTransactionReplyCode(int transactionCode)
    {
        // Returns the highest reply code for the transaction, skipping replies whose status code
        // is 1, or 0 when no reply remains.
        return _context.AcTransactionReplies
            .Where(x => x.TransactionCode == transactionCode && x.ReplyStatusCode != 1)
            .OrderByDescending(x => x.TransactionReplyCode)
            .Select(x => x.TransactionReplyCode)
            .FirstOrDefault();
    }

    public void AddExportAuthLocationToTrans(int transactionCode, int exportAuthorityCode)
    {
        // Single throws when the authority code does not exist. A location counts as present when
        // it is the transaction's own location or is already in AcTransactionLocations. For
        // example, a transaction in location 3 exporting to an authority in location 3 adds
        // nothing.
        var locationCode = _context.AC_Authority.Single(p => p.AuthorityCode == exportAuthorityCode).LocationCode;
        var isExistTransAndLocation =
            _context.AcTransactions.Any(p => p.TransactionCode == transactionCode && p.LocationCode == locationCode)
            || _context.AcTransactionLocations.Any(p =>
                p.TransactionCode == transactionCode && p.LocationCode == locationCode);
        if (!isExistTransAndLocation)
        {
            _context.AcTransactionLocations.Add(new AcTransactionLocation
            {
                TransactionCode = transactionCode,
                LocationCode = locationCode,
            });
        }
    }

    public int AddExportAuthorityToTrans(int transactionCode, int exportAuthorityCode)
    {
        // Same check for authorities: nothing is added when the authority is the transaction's own
        // authority or is already linked. A new link is marked as needing a reply.
        var isExistTransAndAuthority =
            _context.AcTransactions.Any(p =>
                p.TransactionCode == transactionCode && p.AuthorityCode == exportAuthorityCode)
            || _context.AcTransactionAuthorities.Any(p =>
                p.TransactionCode == transactionCode && p.AuthorityCode == exportAuthorityCode);
        if (!isExistTransAndAuthority)
        {
            _context.AcTransactionAuthorities.Add(new AcTransactionAuthority
            {
                TransactionCode = transactionCode,
                AuthorityCode = exportAuthorityCode,
                NeedReply = true
            });
        }
      
        return 0;
    }
    #endregion

    #region Delete
    public void Delete(AcTransactionReply transactionReply)
    {
        // Only rows already loaded in the reply's collections are removed, so the files and
        // histories must be loaded beforehand, as GetById does.
        _context.TransactionReplyFiles.RemoveRange(transactionReply.TransactionReplyFiles
            .Where(p => p.TransactionReplyCode == transactionReply.TransactionReplyCode).ToList());
        _context.TransactionHistories.RemoveRange(
            transactionReply.AcTransactionHistories.Where(p =>
                p.TransactionReplyCode == transactionReply.TransactionReplyCode).ToList());
        _context.AcTransactionReplies.Remove(transactionReply);
    }

    public void ReferralReply(AcTransactionReply entity,
        List<AcTransactionHistory> transactionHistories)
    {
        // The stored ReplyBody and AuthorityContent are written back onto the incoming entity
        // before SetValues. A referral therefore changes the other fields but keeps the body and
        // authority content, and the caller's entity is changed as well.
        AcTransactionReply updated = _context.AcTransactionReplies
              .Single(p => p.TransactionReplyCode == entity.TransactionReplyCode);
        entity.ReplyBody = updated.ReplyBody;
        entity.AuthorityContent = updated.AuthorityContent;
        _context.Entry(updated).CurrentValues.SetValues(entity);

        updated.AcTransactionHistories.AddRange(transactionHistories);
    }

    public List<int> GetAllReplyByTransCode(int transactionCode)
    {
        // Returns the codes of all replies to the transaction, whatever their status.
        return _context.AcTransactionReplies
            .Where(x => x.TransactionCode == transactionCode)
            .Select(x => x.TransactionReplyCode) 
            .ToList();
    }

    #endregion
}
