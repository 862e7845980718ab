/*
 * Declares storage and workflow for transactions. Plain add, edit, remove and lookup sit beside
 * reads for a summary model, serial, priority, authority and pending transactions per exporting
 * authority. State-changing steps such as priority change, closing, receipt and referral to the
 * main company take an AcTransactionHistory, so each change arrives with its history entry.
 */
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionRepo<AcTransaction> :IDisposable
    {
        IQueryable<AcTransaction> GetAllQueryable();
        /// <summary>
        /// The language flag is passed in, so the summary model is built for one language per call.
        /// </summary>
        TransactionMinDetailModel GetTransactionMinDetail(int id, bool isArabicLang);
        int? GetTransactionSerial(int id);
        List<int?> GetPendingTransaction(int? authorityExportCode);
        AcTransaction GetById(int id);
        int GetAuthorityCodeByTransactionCode(int transactionCode);
        AcTransaction GetTransactionWithHistoryById(int id);

        AcTransaction GetCustomForTransFlow(int transactionCode);
        void Add(AcTransaction entity);
        void Edit(AcTransaction entity);
        void Remove(int id);
        void ReferralTransaction(AcTransaction entity);
        void ChangePriorityDegree(int transactionCode, int priorityDegreeCode, AcTransactionHistory transHistory);
        void UpdateTransactionStatusCode(AcTransaction entity, int transactionStatusCode);
        int GetPriorityDegreeCodeByTransactionCode(int id);
        void EditPriorty(int transactionCode, int priorityDegreeCode);
        /// <summary>
        /// The caller's authority ids are passed with the history entry, so receipt can be matched
        /// against them.
        /// </summary>
        void UpdateTransactionHistoryReceiving(AcTransactionHistory transHistory, List<int?> myAuthoritiesIdz);
        void CloseTransaction(int id, AcTransactionHistory history);
        /// <summary>
        /// Takes the main location code and the CEO authority code as arguments instead of looking
        /// them up.
        /// </summary>
        void ReferralTransactionToMainCompany(AcTransactionHistory transHistory,byte mainLocationCode, int ceoAuthorityCode);
        int GetOutgoingTransactionsCount(List<int?> myAuthoritiesIdz);

    } 
}
