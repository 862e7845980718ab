/*
 * Repository over transaction enquiries in the Entity Framework context. It looks enquiries up by
 * id, reads the linked transaction code, checks whether a transaction has enquiries, and adds or
 * updates enquiries. Writes are stored only when the context is saved. Like the reply repository,
 * it disposes the context it was given, and later calls then throw on the null field.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.IRepositories.AdminComm;
using DALTATO.ExtensionMethods;
using System;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class TransEnquiryRepo : ITransEnquiryRepo<AcTransactionEnquiry>, IDisposable
    {
        #region Properties
        TelleTorContext _context;
        #endregion
        #region Constructor
        public TransEnquiryRepo(TelleTorContext context)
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
            if (!disposing)
                return;

            if (_context == null)
                return;
            _context.Dispose();
            _context = null;
        }
        #endregion

        public IQueryable<AcTransactionEnquiry> GetAllQueryable()
        {
            return _context.AcTransactionEnquiries.AsQueryable();
        }

        public AcTransactionEnquiry GetById(int id)
        {
            // FirstOrDefault gives null for an unknown id, whereas Edit throws for one.
            return _context.AcTransactionEnquiries.Where(p => p.TransactionEnquiryId == id).FirstOrDefault();
        }

        public void Add(AcTransactionEnquiry entity)
        {
            _context.AcTransactionEnquiries.Add(entity);
        }

        public void Edit(AcTransactionEnquiry entity)
        {
            // Single needs exactly one matching row and throws otherwise, before SetValues copies
            // the scalar values onto the tracked row.
            var item = _context.AcTransactionEnquiries.Single(p => p.TransactionEnquiryId == entity.TransactionEnquiryId);

            _context.Entry(item).CurrentValues.SetValues(entity);
        }

        public int GetTransCodeByEnquiryCode(int id)
        {
            // Returns 0 when no enquiry has this id, because FirstOrDefault then gives the int
            // default.
            return _context.AcTransactionEnquiries.Where(p => p.TransactionEnquiryId == id).Select(p => p.TransactionCode).FirstOrDefault();
        }

        public bool CheckTransHaveEnquiry(int? transactionCode)
        {
            // The filter is passed to WhereIf along with whether transactionCode has a value. Any
            // then reports whether any enquiry row remains.
            return _context.AcTransactionEnquiries.WhereIf(transactionCode.HasValue, p => p.TransactionCode == transactionCode).Any();
        }
    }
}
