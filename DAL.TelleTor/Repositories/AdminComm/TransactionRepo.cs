/*
 * Reads and stages changes to transaction records and their dependent rows (authorities, files,
 * histories, locations, notes, related links) through an EF Core context that a caller hands in.
 * The read methods return either tracked entities loaded with their collections or lightweight
 * projections. The write methods load the tracked row first, then change it or replace its
 * collections, and no method here calls SaveChanges, so every change waits in the shared context
 * until a caller saves it. One query bypasses the context and runs raw SQL through Dapper on the
 * branch connection string.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using DAL.TelleTor.Model;
using Microsoft.EntityFrameworkCore;
using DALTATO.Dapper;
using DALTATO.Exceptions;
using DALTATO.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class TransactionRepo : ITransactionRepo<AcTransaction>, IDisposable
    {
        /// <summary>
        /// Comes from the caller but is disposed by this class, so the context must not be used
        /// elsewhere after this repository is disposed.
        /// </summary>
        private TelleTorContext _context;
        public TransactionRepo(TelleTorContext context)
        {
            _context = context;
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeat calls do nothing because the field is nulled after the first disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            if (this._context == null)
            {
                return;
            }
            this._context.Dispose();
            this._context = null;
        }

        public IQueryable<AcTransaction> GetAllQueryable()
        {
            return _context.AcTransactions.AsQueryable();
        }

        /// <summary>
        /// Returns 0 when no transaction has this code, since FirstOrDefault on an int projection
        /// yields its default.
        /// </summary>
        public int GetAuthorityCodeByTransactionCode(int transactionCode)
        {
            return _context.AcTransactions.Where(p => p.TransactionCode == transactionCode).Select(p => p.AuthorityCode).FirstOrDefault();
        }

        /// <summary>
        /// Single throws when no row matches the code; the four includes load the related rows in
        /// the same query.
        /// </summary>
        public AcTransaction GetById(int id)
        {
            return _context.AcTransactions
                                  .Include(p => p.AuthorityRelease)
                                  .Include(p => p.TransactionAuthorities)
                                  .Include(p => p.TransactionFiles)
                                  .Include(p => p.TransactionHistories).Single(p => p.TransactionCode == id);
        }

        public AcTransaction GetTransactionWithHistoryById(int id)
        {
            return _context.AcTransactions
                                  .Include(p => p.AuthorityRelease)
                                  .Include(p => p.TransactionHistories).Single(p => p.TransactionCode == id);
        }

        /// <summary>
        /// Builds an untracked, partly filled transaction: only four scalar fields, the authorities
        /// that need a reply (each with just two fields) and the replies with four fields, so other
        /// properties stay at their defaults. First throws when the code is unknown.
        /// </summary>
        public AcTransaction GetCustomForTransFlow(int transactionCode)
        {

            return _context.AcTransactions.Where(p => p.TransactionCode == transactionCode).Select(p => new AcTransaction()
            {
                TransactionCode = p.TransactionCode,
                TransactionStatusCode = p.TransactionStatusCode,
                AuthorityCode = p.AuthorityCode,
                LocationCode = p.LocationCode, 
                TransactionAuthorities = p.TransactionAuthorities
                                            .Where(x => x.NeedReply)
                                            .Select(a => new AcTransactionAuthority()
                                            {
                                                AuthorityCode = a.AuthorityCode,
                                                NeedReply = a.NeedReply,
                                            }).ToList(), 

                TransactionReplies = p.TransactionReplies.Select(r => new AcTransactionReply()
                {
                    CreationDate = r.CreationDate,
                    ReplyStatusCode = r.ReplyStatusCode,
                    AuthorityCode = r.AuthorityCode,
                    ExportAuthorityCode = r.ExportAuthorityCode
                }).ToList(),
                
            }).First();
        }

        public TransactionMinDetailModel GetTransactionMinDetail(int id, bool isArabicLang)
        {
            // The language flag is applied inside the projection, so only one name column per
            // lookup is chosen. For example, true returns the Arabic_Name of both the release
            // authority and the priority degree.
            return _context.AcTransactions.Where(p => p.TransactionCode == id).Select(p => new TransactionMinDetailModel()
            {
                TransactionDate = p.TransactionDate,
                Subject = p.Subject,
                AuthorityName = isArabicLang ? p.AuthorityRelease.Arabic_Name : p.AuthorityRelease.Name,
                PriorityDegreeName = isArabicLang ? p.PriorityDegree.Arabic_Name : p.PriorityDegree.Name,
                IsExternal = p.IsExternal,
                Body = p.Body,
                TransactionSerial = p.TransactionSerial,
                TransactionYear = p.TransactionYear,
                AuthoritySerial = p.AuthoritySerial,
                LocationCode = p.LocationCode
            }).Single();
        }

        /// <summary>
        /// Null can mean either no such transaction or a stored null serial; callers cannot tell
        /// these apart.
        /// </summary>
        public int? GetTransactionSerial(int id)
        {
            return _context.AcTransactions.Where(p => p.TransactionCode == id).Select(p => p.TransactionSerial).FirstOrDefault();
        }

        public List<int?> GetPendingTransaction(int? authorityExportCode)
        {
            // The CTE finds the newest ChangeDate per transaction, and the join keeps only history
            // rows at that date. For example, if transaction 10 was exported to 3 and later to 4,
            // only the later row counts, so 10 is returned for 4 but not for 3. Rows that tie on
            // the newest date can repeat a code.
            StringBuilder query = new(@"
            WITH TBLHistory AS
            (
                SELECT
                    MAX(ChangeDate) AS LastChangeDate,
                    TransactionCode
                FROM AC_TransactionHistory
                GROUP BY TransactionCode
            )
            SELECT ATH.TransactionCode
            FROM AC_TransactionHistory ATH
            INNER JOIN TBLHistory TH
                ON ATH.TransactionCode = TH.TransactionCode
                AND ATH.ChangeDate = TH.LastChangeDate
            WHERE ATH.AuthorityExportCode = @AuthorityExportCode;
            ");

            var parameters = new Dictionary<string, object> { { "AuthorityExportCode", authorityExportCode } };

            return DapperDataLayer.Query<int?>(ConnectionManager.BranchConnectionString, query.ToString(), parameters).ToList();
        }

        public int GetPriorityDegreeCodeByTransactionCode(int id)
        {
            // Returns 0 for an unknown transaction code.
            return _context.AcTransactions.Where(p => p.TransactionCode == id).Select(p => p.PriorityDegreeCode).FirstOrDefault();
        }

        public void ReferralTransaction(AcTransaction entity)
        {
            // The tracked copy is loaded with its authorities so that the old rows can be removed
            // below.
            var _tobeUpdate = _context.AcTransactions.Include(p => p.TransactionAuthorities).Include(p => p.TransactionHistories).Single(p => p.TransactionCode == entity.TransactionCode);
            // These four fields are copied from the stored row into the incoming entity before
            // SetValues, so a referral never changes them, while every other scalar takes the
            // incoming value.
            entity.Body = _tobeUpdate.Body;
            entity.AuthorityContent = _tobeUpdate.AuthorityContent;
            entity.TransactionCategoryCode = _tobeUpdate.TransactionCategoryCode;
            entity.TransactionTemplateCode = _tobeUpdate.TransactionTemplateCode;

            this._context.Entry<AcTransaction>(_tobeUpdate).CurrentValues.SetValues(entity);
            // Every loaded authority already has this code, so the whole stored set is replaced by
            // the incoming list.
            var tobeRemoved = _tobeUpdate.TransactionAuthorities.Where(p => p.TransactionCode == entity.TransactionCode);
            _context.AcTransactionAuthorities.RemoveRange(tobeRemoved);
            // Resetting the key lets the incoming rows be added as new ones instead of carrying a
            // key that clashes with the tracked rows being removed.
            if (entity.TransactionAuthorities != null)
                foreach (var _item in entity.TransactionAuthorities)
                    _item.TransactionAuthorityCode = 0;

            if (entity.TransactionAuthorities != null)
                _context.AcTransactionAuthorities.AddRange(entity.TransactionAuthorities);
            // Histories are only appended; earlier history rows stay.
            _context.TransactionHistories.AddRange(entity.TransactionHistories);
        }

        public void ChangePriorityDegree(int transactionCode, int priorityDegreeCode, AcTransactionHistory transHistory)
        {

            var _tobeUpdate = _context.AcTransactions.Single(p => p.TransactionCode == transactionCode);
            _tobeUpdate.PriorityDegreeCode = priorityDegreeCode;
            // Marking the whole entity Modified writes every column of the loaded row, not just
            // the priority.
            this._context.Entry<AcTransaction>(_tobeUpdate).State = EntityState.Modified;

            _context.TransactionHistories.Add(transHistory);
        }

        /// <summary>
        /// The passed entity is attached as Modified without being reloaded, so all its scalar
        /// values, stale or not, overwrite the stored row on save.
        /// </summary>
        public void UpdateTransactionStatusCode(AcTransaction entity, int transactionStatusCode)
        {
            entity.TransactionStatusCode = transactionStatusCode;
            this._context.Entry<AcTransaction>(entity).State = EntityState.Modified;
        }

        /// <summary>
        /// Authorities and files are replaced wholesale by the incoming lists, while histories are
        /// appended.
        /// </summary>
        public void Edit(AcTransaction entity)
        {
            var _tobeUpdate = _context.AcTransactions
                                      .Include(p => p.TransactionAuthorities)
                                      .Include(p => p.TransactionFiles)
                                      .Include(p => p.TransactionHistories)
                                      .Single(p => p.TransactionCode == entity.TransactionCode);

            this._context.Entry<AcTransaction>(_tobeUpdate).CurrentValues.SetValues(entity);

            _context.AcTransactionAuthorities.RemoveRange(_tobeUpdate.TransactionAuthorities.Where(p => p.TransactionCode == entity.TransactionCode));
            _context.AcTransactionAuthorities.AddRange(entity.TransactionAuthorities);

            _context.TransactionFiles.RemoveRange(_tobeUpdate.TransactionFiles.Where(p => p.TransactionCode == entity.TransactionCode));
            _context.TransactionFiles.AddRange(entity.TransactionFiles);

            _context.TransactionHistories.AddRange(entity.TransactionHistories);
        }

        public void Add(AcTransaction entity)
        {
            _context.AcTransactions.Add(entity);
        }

        public void Remove(int id)
        {

            // All six dependent collections are loaded so their rows can be deleted explicitly
            // before the transaction row itself.
            var _tobeRemoved = _context.AcTransactions.Include(p => p.TransactionAuthorities)
                                                      .Include(p => p.TransactionFiles)
                                                      .Include(p => p.TransactionHistories)
                                                      .Include(p => p.AC_TransactionLocation)
                                                      .Include(p => p.TransactionRelatedNavigations)
                                                      .Include(p => p.TransactionNotes)
                                                      .Single(p => p.TransactionCode == id);

            _context.AcTransactionAuthorities.RemoveRange(_tobeRemoved.TransactionAuthorities);
            _context.TransactionFiles.RemoveRange(_tobeRemoved.TransactionFiles);
            _context.TransactionHistories.RemoveRange(_tobeRemoved.TransactionHistories);
            _context.AcTransactionLocations.RemoveRange(_tobeRemoved.AC_TransactionLocation);
            _context.AcTransactionNotes.RemoveRange(_tobeRemoved.TransactionNotes);
            _context.AcTransactionRelated.RemoveRange(_tobeRemoved.TransactionRelatedNavigations);
            _context.AcTransactions.Remove(_tobeRemoved);
        }

        /// <summary>
        /// Stamps receipt details onto this transaction's history rows that were exported to any of
        /// the caller's authorities and are not yet marked received. Rows already received are
        /// skipped, so a repeat call keeps the first receipt's details.
        /// </summary>
        public void UpdateTransactionHistoryReceiving(AcTransactionHistory transHistory, List<int?> myAuthoritiesIdz)
        {
            foreach (var _item in _context.TransactionHistories.Where(p => p.TransactionCode == transHistory.TransactionCode)
                                                               .Where(p => myAuthoritiesIdz.Contains(p.AuthorityExportCode))
                                                               .Where(p => p.IsRecieved != true)
                                                               .ToList())
            {

                _item.IsRecieved = transHistory.IsRecieved;
                _item.RecievedBy = transHistory.RecievedBy;
                _item.ReceivingDate = transHistory.ReceivingDate;
                _item.ReceivingDateHijri = transHistory.ReceivingDateHijri;
                this._context.Entry<AcTransactionHistory>(_item).State = EntityState.Modified;
            }
        }

        public void EditPriorty(int transactionCode, int priorityDegreeCode)
        {
            var _tobeUpdate = _context.AcTransactions.Single(p => p.TransactionCode == transactionCode);

            _tobeUpdate.PriorityDegreeCode = priorityDegreeCode;
            // Only this one property is flagged, so the update writes just the priority column,
            // unlike ChangePriorityDegree.
            this._context.Entry(_tobeUpdate).Property(x => x.PriorityDegreeCode).IsModified = true;

        }

        public void CloseTransaction(int id, AcTransactionHistory history)
        {

            var _tobeUpdate = _context.AcTransactions.Single(p => p.TransactionCode == id);
            // Stores status 5, the same value GetOutgoingTransactionsCount uses to exclude
            // transactions from earlier years; only that column is flagged as modified.
            _tobeUpdate.TransactionStatusCode = 5;
            this._context.Entry(_tobeUpdate).Property(x => x.TransactionStatusCode).IsModified = true;
            _context.TransactionHistories.Add(history);
        }

        /// <summary>
        /// Sets status 7 and adds a reply-needed authority row for the given authority code, a
        /// location row for the given location and the history entry, all staged together.
        /// </summary>
        public void ReferralTransactionToMainCompany(AcTransactionHistory transHistory, byte mainLocationCode, int ceoAuthorityCode)
        {
            var _tobeUpdate = _context.AcTransactions.Single(p => p.TransactionCode == transHistory.TransactionCode);
            _tobeUpdate.TransactionStatusCode = 7;
            this._context.Entry(_tobeUpdate).State = EntityState.Modified;

            _context.AcTransactionAuthorities.Add(new AcTransactionAuthority()
            {
                AuthorityCode = ceoAuthorityCode,
                TransactionCode = transHistory.TransactionCode,
                NeedReply = true
            });

            _context.AcTransactionLocations.Add(new AcTransactionLocation() 
            { 
                LocationCode = mainLocationCode, 
                TransactionCode = transHistory.TransactionCode
            });

            _context.TransactionHistories.Add(transHistory);
        }

        public int GetOutgoingTransactionsCount(List<int?> myAuthoritiesIdz)
        {
            // Uses the UTC year, so near the turn of the year this can differ from the local year.
            var year = DateTime.UtcNow.Year;
            // The filter amounts to "dated this year, or not status 5". For example, a transaction
            // from an earlier year with status 5 is excluded, while one with any other status
            // still counts, provided its AuthorityCode is in the caller's list.
            return _context.AcTransactions.Where(p => p.TransactionDate.Year == year || (p.TransactionDate.Year != year && p.TransactionStatusCode != 5)).Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode)).Count();
        }
    }
}
