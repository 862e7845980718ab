/*
 * Stores one reply to a transaction enquiry, linked by TransactionEnquiryId, with the reply text,
 * a user code, and creation and modification audit fields. TransactionEnquiry navigates back to
 * the enquiry.
 */
#nullable disable
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcTransactionEnquiryReply
    {
        public int TransEnquiryReplyId { get; set; }
        public int TransactionEnquiryId { get; set; }
        public string ReplyContent { get; set; }
        /// <summary>
        /// Required and kept separate from CreatedBy.
        /// </summary>
        public int UserCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }

        public virtual AcTransactionEnquiry TransactionEnquiry { get; set; }
    }
}
