/*
 * Declares persistence for employee transactions and their history. Besides add, edit, remove and
 * lookup, the workflow steps (close, update request, update, status change) each take an
 * AcEmpTransactionHistory, so a change and its history entry are handed over in one call. A count
 * by location and user and a visibility update over history ids serve listing.
 */
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface IEmpTransactionRepo<AcEmpTransaction> : IDisposable
    {
        IQueryable<AcEmpTransaction> GetAllQueryable();
        void Add(AcEmpTransaction entity);
        void Edit(AcEmpTransaction entity);
        AcEmpTransaction GetById(int id);
        void Remove(AcEmpTransaction entity);
        void CloseTransaction(AcEmpTransaction entity, AcEmpTransactionHistory transHistory);
        void RequestUpdateTransaction(int empTransactionCode, AcEmpTransactionHistory transHistory);
        /// <summary>
        /// Takes the new body, a history entry and the attached files together, so an
        /// implementation can store all three as one change.
        /// </summary>
        void UpdateTransaction(int empTransactionCode, string body, AcEmpTransactionHistory history, List<AcEmpTransactionFile> files);
        int GetFirstHistoryOfTransaction(int empTransactionCode);
        void UpdateTransactionHistoryReceiving(AcEmpTransactionHistory transHistory);
        int GetEmpTransactionsCount(byte? locationCode, int srchUserCode);
        void UpdateVisibleTransactionHistory(List<int> ids);
        void UpdateEmpTransactionStatus(int empTransactionCode, AcEmpTransactionHistory history);
    }
}
