/*
 * Declares storage for the authorities a transaction is addressed to: a membership check, saving a
 * list scoped to one location, and reading them or only their ids per transaction.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionAuthorityRepo<AcTransactionAuthority> : IDisposable
    {
        IQueryable<AcTransactionAuthority> GetAllQueryable();
        bool IsAuthorityExistInTransaction(int transactionCode, int authorityCode);
        /// <summary>
        /// Takes the whole list plus a location code in one call, so one call saves every authority
        /// of that location.
        /// </summary>
        void SaveTransactionAuthorities(List<AcTransactionAuthority> transactionAuthorities, int locationCode);
        List<AcTransactionAuthority> GetTransAuthoritiesByTransactionCode(int transactionCode);
        List<int> GetTransactionAuthoritiesIdz(int transactionCode);
    }
}
