/*
 * Keeps the per-authority copies of a transaction: which authorities it was sent to, limited to
 * authorities at given locations, and when and by whom each copy was received. Sending looks up
 * the current copies at those locations and reconciles them with the new list. Receiving stamps
 * the unreceived copies. Both only change tracked entities for the caller to save.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class TransactionAuthorityImageRepo : ITransactionAuthorityImageRepo<TransactionAuthorityImage>
    {
        private TelleTorContext _context;
        public TransactionAuthorityImageRepo(TelleTorContext context)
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

        public IQueryable<TransactionAuthorityImage> GetAllQueryable()
        {
            return _context.TransactionAuthorityImages.AsQueryable();
        }

        public void UpdateTransactionAuthorityImage(TransactionAuthorityImage entity)
        {
            // Marks every column of the passed entity modified, attaching the entity if it is
            // untracked, so all its values are written on save.
            _context.Entry(entity).State = EntityState.Modified;
        }
        public bool CheckTransHaveImage(int transactionCode)
        {
            // Looks at copies at any location, unlike GetImageTransactionAuthorities.
            return _context.TransactionAuthorityImages.Any(p=> p.TransactionCode== transactionCode);
        }
        public List<TransactionAuthorityImage> GetImageTransactionAuthorities(int transactionCode , List<byte?> locationCodez)
        {
          // The authority codes for the locations are read first and then used to filter the
          // copies. An empty location list yields no copies.
          var authorityCodes=  _context.AC_Authority.Where(x=>locationCodez.Contains(x.LocationCode)).Select(x=>x.AuthorityCode).ToList();
            return _context.TransactionAuthorityImages.Where(p => p.TransactionCode == transactionCode && authorityCodes.Contains(p.AuthorityCode)).ToList();
        }

        /// <summary>
        /// The transaction's copies at those locations become the given list: copies no longer
        /// listed are removed, new ones added, and those kept keep their receipt. Nothing is
        /// written until the caller saves.
        /// </summary>
        public void SaveSendTransactionImageAuthorities(List<TransactionAuthorityImage> transactionAuthorities, byte currentLocationCode, List<byte?> locationCodez)
        {
            // The list must be non-empty because its first item supplies the transaction code. For
            // example, stored copies for authorities 5 and 6 and a new list of 6 and 7 remove 5,
            // add 7 and leave 6 as it was.
            var existing = GetImageTransactionAuthorities(transactionAuthorities[0].TransactionCode, locationCodez);
            var authorityCodes = transactionAuthorities.Select(p => p.AuthorityCode).ToList();
            _context.TransactionAuthorityImages.RemoveRange(existing.Where(p => !authorityCodes.Contains(p.AuthorityCode)));
            _context.TransactionAuthorityImages.AddRange(transactionAuthorities.Where(p => !existing.Any(e => e.AuthorityCode == p.AuthorityCode)));
        }

        /// <summary>
        /// Records the receipt of the transaction's copies sent to the user's authorities; copies
        /// already received keep their first receipt. Nothing is written until the caller saves.
        /// </summary>
        public void ReceivingTransactionAuthorityImage(int transactionCode, DateTime receivingDate, int userCode, List<int?> authorityCodes)
        {
            // The query returns tracked entities, so setting the two fields is enough for the
            // caller's save to write them.
            foreach (var image in _context.TransactionAuthorityImages.Where(p => p.TransactionCode == transactionCode
                && authorityCodes.Contains(p.AuthorityCode) && p.ReceivingDate == null).ToList())
            {
                image.ReceivingDate = receivingDate;
                image.ReceivingBy = userCode;
            }
        }
    }
}
