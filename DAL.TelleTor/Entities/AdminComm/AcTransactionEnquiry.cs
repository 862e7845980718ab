/*
 * Stores an enquiry sent about one transaction to one authority. It holds the content, a byte
 * status, audit fields and a single reply text, plus a collection of separate reply rows. That
 * collection is not initialized and is null until assigned or loaded.
 */
#nullable disable
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm
{
    public  class AcTransactionEnquiry
    {
        public int TransactionEnquiryId { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// A byte, so status values run from 0 to 255.
        /// </summary>
        public byte Status { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public string ReplyContent { get; set; }
        public int? AuthorityUserCode { get; set; }
        public string PenaltyDepartmentCode { get; set; }

        public virtual ICollection<AcTransactionEnquiryReply> TransactionEnquiryReplies { get; set; }
        public virtual AcTransaction TransactionNavigation { get; set; }
    }
}
