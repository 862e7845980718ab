/*
 * Reads transaction templates from the Entity Framework context: a queryable set, one template by
 * code, and the default template of an email template type. Like the other repositories, it
 * disposes the context it was given. Later calls then throw on the null field.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using DAL.TelleTor.Model;
using System;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class TransactionTemplateRepo : ITransactionTemplateRepo<AcTransactionTemplate>, IDisposable
    {
        #region Properties

        TelleTorContext _context;

        #endregion
        #region Constructor
        public TransactionTemplateRepo(TelleTorContext context)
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

        public IQueryable<AcTransactionTemplate> GetAllQueryable()
        {
            return _context.AcTransactionTemplate.AsQueryable();
        }

        public AcTransactionTemplate GetById(int id)
        {
            // Single throws when no template has this code, so callers must pass a code that
            // exists.
            return _context.AcTransactionTemplate.Single(p => p.TransactionTemplateCode == id);
        }

        public AcTransactionTemplate GetDefaultByEmailTemplateTypeCode(int emailTemplateTypeCode)
        {
            // Exactly one default template must exist per email template type. Single throws when
            // there is none or when two are flagged IsDefault.
            return _context.AcTransactionTemplate.Single(p => p.EmailTemplateTypeCode == emailTemplateTypeCode && p.IsDefault);
        }
    }
}
