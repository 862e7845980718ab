/*
 * Declares storage for replies to transactions: add, edit, delete and lookup, status changes,
 * referral, and tying an exporting authority or its location to a transaction.
 */
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionReplyRepo<AcTransactionReply> : IDisposable
    {
        IQueryable<AcTransactionReply> GetAllQueryable();

        AcTransactionReply GetById(int id);
        void Add(AcTransactionReply entity);
        /// <summary>
        /// Edit and ReferralReply both take history entries alongside the reply, so the reply and
        /// its history are stored in one call.
        /// </summary>
        void Edit(AcTransactionReply entity, List<AcTransactionHistory> transactionHistories);
        int GetLastTransactionReplyCode(int transactionCode);
        void UpdateTransactionReplyStatusCode(AcTransactionReply entity, int statusCode);

        void AddExportAuthLocationToTrans( int transactionCode,int exportAuthorityCode);
        /// <summary>
        /// Unlike AddExportAuthLocationToTrans, this one returns an int to the caller.
        /// </summary>
        int AddExportAuthorityToTrans(int transactionCode, int exportAuthorityCode);
        void Delete(AcTransactionReply transactionReply);
        void ReferralReply(AcTransactionReply entity, List<AcTransactionHistory> transactionHistories);
        /// <summary>
        /// Returns only reply codes, the shape UpdateNotificationClosed takes as input.
        /// </summary>
        List<int> GetAllReplyByTransCode(int transactionCode);
    }
}
