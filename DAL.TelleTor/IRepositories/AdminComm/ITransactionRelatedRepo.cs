/*
 * Declares one operation that saves a list of related-transaction links against one transaction
 * code.
 */
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionRelatedRepo<AcTransactionRelated> : IDisposable
    {
        void SaveTransactionRelated(List<AcTransactionRelated> transactionRelList, int transactionCode);
    }
}
