/*
 * Declares read access to transaction templates: queryable rows, lookup by id, and the default
 * template for an email template type code.
 */
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Model;
using System;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionTemplateRepo<AcTransactionTemplate> : IDisposable
    {
        IQueryable<AcTransactionTemplate> GetAllQueryable();

        AcTransactionTemplate GetById(int id);
        AcTransactionTemplate GetDefaultByEmailTemplateTypeCode(int emailTemplateTypeCode);
    }
}
