/*
 * Declares storage for transaction history: queryable rows, single and batch adds, and, per
 * transaction, the last exporting authority and the current status, both nullable when nothing is
 * found.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionHistoryRepo<AcTransactionHistory> : IDisposable
    {
        IQueryable<AcTransactionHistory> GetAllQueryable();
        int? GetLastAuthorityExportCodeByTransCode(int transactionCode);
        int? GetTransactionStatus(int transactionCode);
        void AddRangeHistories(List<AcTransactionHistory> entities);
        void Add(AcTransactionHistory entity);
    }
}
