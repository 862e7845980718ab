/*
 * Repository over enquiry replies in the Entity Framework context. It reads replies by enquiry or
 * user, adds and updates them, and finds the user assigned to the kind 1 authority at the main
 * location. Writes only change tracked state and are stored when the context is saved. The
 * repository disposes the context it was given, after which its other methods throw on the null
 * field.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;
using DALTATO.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class TransEnquiryReplyRepo : ITransEnquiryReplyRepo<AcTransactionEnquiryReply>, IDisposable
    {
        #region Properties
        TelleTorContext _context;
        #endregion
        #region Constructor
        public TransEnquiryReplyRepo(TelleTorContext context)
        {
            _context = context;
        }
        #endregion
        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check means a second Dispose call returns early.
            if (!disposing)
                return;

            if (_context == null)
                return;
            _context.Dispose();
            _context = null;
        }
        #endregion

        public IQueryable<AcTransactionEnquiryReply> GetAllQueryable()
        {
            return _context.AcTransactionEnquiryReplies.AsQueryable();
        }

        public int GetCeoUserCode()
        {
            // Step one finds the first open main location. When there is none, FirstOrDefault
            // yields the type's default, and the later steps filter on that default.
            var mainLocation = _context.Location.Where(p => p.Closed == false && p.IsMain == true).Select(s => s.LocationCode).FirstOrDefault();
            var authorityCode = _context.AC_Authority.Where(p => p.LocationCode == mainLocation && p.AuthorityKind == 1 && p.IsActive == true).Select(s => s.AuthorityCode).FirstOrDefault();
            // Step three finds a non-deleted assignment to that authority, held by an active user,
            // whose optional start and end dates enclose today. It returns 0 when no assignment
            // matches.
            return _context.SecurityUserAuthorities.Include(p => p.SecurityUserCodeNavigation)
                .Where(p => p.IsDeleted == false)
                .Where(x => x.AuthorityCode == authorityCode)
                .Where(p => (p.StartDate == null || p.StartDate <= DateTime.Today) && (p.EndDate == null || p.EndDate >= DateTime.Today))
                .Where(x => x.SecurityUserCodeNavigation.IsActive == true)
                .Select(p => p.SecurityUserCode).FirstOrDefault();
        }

        public List<AcTransactionEnquiryReply> GetByEnquiryId(int enquiryId)
        {
            return _context.AcTransactionEnquiryReplies.Where(p => p.TransactionEnquiryId == enquiryId).ToList();
        }

        public AcTransactionEnquiryReply GetByUserCode(int UserCode, int? transactionEnqueryId)
        {
            // Returns the newest reply (highest TransEnquiryReplyId) by this user for this
            // enquiry, or null when there is none.
            return _context.AcTransactionEnquiryReplies.Where(p => p.UserCode == UserCode && p.TransactionEnquiryId == transactionEnqueryId).OrderByDescending(x => x.TransEnquiryReplyId).FirstOrDefault();
        }

        public void Add(AcTransactionEnquiryReply entity)
        {
            // Only marks the entity as added; no row is written until the context is saved.
            _context.AcTransactionEnquiryReplies.Add(entity);
        }

        public void Edit(AcTransactionEnquiryReply entity)
        {
            // Single throws when no reply, or more than one, has this id. SetValues then copies
            // the incoming scalar values onto the tracked row, so only changed columns are marked
            // modified.
            var item = _context.AcTransactionEnquiryReplies.Single(p => p.TransEnquiryReplyId == entity.TransEnquiryReplyId);
            _context.Entry(item).CurrentValues.SetValues(entity);
        }
    }
}
