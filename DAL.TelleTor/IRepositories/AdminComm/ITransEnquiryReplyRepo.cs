/*
 * Declares storage for replies to transaction enquiries: queryable rows, the CEO user code,
 * replies per enquiry, add, edit and a lookup by user code.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    /// <summary>
    /// TransEnquiryReply here is a type parameter, used only by GetAllQueryable; the other members
    /// name the concrete AcTransactionEnquiryReply type.
    /// </summary>
    public interface ITransEnquiryReplyRepo<TransEnquiryReply> : IDisposable
    {
        IQueryable<TransEnquiryReply> GetAllQueryable();
        int GetCeoUserCode();
        List<AcTransactionEnquiryReply> GetByEnquiryId(int enquiryId);
        void Add(AcTransactionEnquiryReply entity);
        void Edit(AcTransactionEnquiryReply entity);
        AcTransactionEnquiryReply GetByUserCode(int UserCode, int? transactionEnqueryId);
    }
}
