/*
 * Reads AcSecurityUserTemplates rows that match both a transaction template code and an email
 * template type code, from a context that Dispose releases.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.Repositories
{
    public class SecurityUserTemplateRepo: ISecurityUserTemplateRepo<AcSecurityUserTemplate>, IDisposable
    {

        TelleTorContext _dbContext;

        public SecurityUserTemplateRepo(TelleTorContext context)
        {
            _dbContext = context;
        }
        #region private methods

        /// <summary>
        /// Releases the context only on the explicit path and clears the field, so a repeat call
        /// does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_dbContext == null)
                return;

            _dbContext.Dispose();
            _dbContext = null;
        }

        #endregion
        #region Read Methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public List<AcSecurityUserTemplate> GetSecurityUserListByTemplateCode(int transactionTemplateCode, int emailTemplateTypeCode)
        {
            // Both codes must match. The full rows come back as a list, which is empty when
            // nothing matches.
            return _dbContext.AcSecurityUserTemplates.Where(p =>
           p.TransactionTemplateCode == transactionTemplateCode &&
           p.EmailTemplateTypeCode == emailTemplateTypeCode).ToList()
                ;
        }
        #endregion
    }
}
