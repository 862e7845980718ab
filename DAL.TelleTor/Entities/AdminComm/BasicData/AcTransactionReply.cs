/*
 * Stores one reply on a transaction. It holds confidentiality degrees, a reply status taken from
 * the transaction status lookup, the body, audit fields and authority codes, plus optional action
 * type, priority and template codes. The constructor creates only the AcTransactionHistories set;
 * TransactionReplyFiles starts null until assigned or loaded.
 */
#nullable disable
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTransactionReply
    {
        public AcTransactionReply()
        {
            AcTransactionHistories = new HashSet<AcTransactionHistory>();
        }

        public int TransactionReplyCode { get; set; }
        public int TransactionCode { get; set; }
        public byte? ConfidentialityDegree { get; set; }
        public byte? BodyConfidentialityDegree { get; set; }
        /// <summary>
        /// Each of the three authority codes has its own navigation: AuthorityCode and
        /// ExportAuthorityCode are required, while RecommendedAuthorityCode is optional.
        /// </summary>
        public int AuthorityCode { get; set; }
        /// <summary>
        /// Navigates to AcTransactionStatus, the same lookup used by transactions and history
        /// entries.
        /// </summary>
        public int ReplyStatusCode { get; set; }
        public string ReplyBody { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public int ExportAuthorityCode { get; set; }
        public int? RecommendedAuthorityCode { get; set; }
        public int? ActionTypeCode { get; set; }
        /// <summary>
        /// This class has no navigation for the priority degree.
        /// </summary>
        public int? PriorityDegreeCode { get; set; }  
        public int? TransactionTemplateCode { get; set; }
        public string AuthorityContent { get; set; }

        public virtual  AC_Authority AuthorityCodeNavigation { get; set; }
        public virtual AC_Authority ExportAuthorityCodeNavigation { get; set; }
        public virtual AC_Authority RecommendedAuthorityCodeNavigation { get; set; }
        public virtual AcTransactionStatus ReplyStatusCodeNavigation { get; set; }
        public virtual AcTransaction TransactionCodeNavigation { get; set; }
        public virtual ICollection<AcTransactionHistory> AcTransactionHistories { get; set; }
        public virtual ICollection<TransactionReplyFile> TransactionReplyFiles { get; set; }
        public virtual AcActionType ActionTypeNavigation { get; set; }
        public virtual SecurityUser CreatedByNavigation { get; set; }
        public virtual SecurityUser ModifiedByNavigation { get; set; }
    }
}
