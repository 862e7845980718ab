/*
 * Declares storage for transaction enquiries: add, edit, lookup by id, the transaction code an
 * enquiry belongs to, and whether a transaction has one.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using System;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransEnquiryRepo<TransEnquiry> : IDisposable
    {
        IQueryable<TransEnquiry> GetAllQueryable();
        TransEnquiry GetById(int id);
        void Add(AcTransactionEnquiry entity);
        void Edit(AcTransactionEnquiry entity);
        int GetTransCodeByEnquiryCode(int id);
        /// <summary>
        /// The transaction code is nullable here, unlike the other members.
        /// </summary>
        bool CheckTransHaveEnquiry(int? transactionCode);
    }
}
