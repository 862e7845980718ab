/*
 * Holds one transaction: its numbering, dates, subject, body, priority, issuing authority, status
 * and audit fields. It also carries navigations to the lookup rows and to the child records that
 * point back to it through TransactionCode. The constructor fills only TransactionReplies and
 * TransactionHistories with empty HashSets, and every other collection is null until assigned or
 * loaded, so code that adds to one must create it first. The navigations are virtual, so a
 * proxy-generating mapper can load them on first access. Nullable annotations are disabled, so
 * every string property may be null without compiler warnings.
 */
#nullable disable
using DAL.TelleTor.Entities.AdminComm.BasicData;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcTransaction
    {
        public AcTransaction()
        {
            TransactionReplies = new HashSet<AcTransactionReply>();
            TransactionHistories = new HashSet<AcTransactionHistory>();
        }

        public int TransactionCode { get; set; }
        /// <summary>
        /// A byte, so location codes run from 0 to 255 and a value such as 300 does not fit.
        /// </summary>
        public byte LocationCode { get; set; }
        public int? TransactionSerial { get; set; }
        /// <summary>
        /// A nullable byte, so a stored year lies between 0 and 255 and cannot hold a four-digit
        /// value such as 1000.
        /// </summary>
        public byte? TransactionYear { get; set; }
        public string AuthoritySerial { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// Text companion of TransactionDate, stored beside the DateTime rather than computed from
        /// it; creation and modification dates repeat the same pairing.
        /// </summary>
        public string TransactionDateHijri { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int PriorityDegreeCode { get; set; }
        public int AuthorityCode { get; set; }
        public byte? ConfidentialityDegree { get; set; }
        public byte? BodyConfidentialityDegree { get; set; }
        public int TransactionStatusCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        /// <summary>
        /// ModifiedBy, ModificationDate and its text form are nullable and stay null until set,
        /// while CreatedBy and CreationDate are required.
        /// </summary>
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public bool IsExternal { get; set; }
        public int? EmpTransactionCode { get; set; }
        public int? TransactionCategoryCode { get; set; }
        public int? TransactionTemplateCode { get; set; }
        public string AuthorityContent { get; set; }

        public virtual AcTransactionStatus TransactionStatusCodeNavigation { get; set; }
        public virtual AC_Authority AuthorityRelease { get; set; }
        public virtual ICollection<AcTransactionReply> TransactionReplies { get; set; }
        public virtual AcPriorityDegree PriorityDegree { get; set; }
        public virtual ICollection<AcTransactionHistory> TransactionHistories { get; set; }
        public virtual AcTransactionCategory TransactionCategoryCodeNavigation { get; set; }
        public virtual ICollection<AcTransactionLocation> AC_TransactionLocation { get; set; }
        public virtual ICollection<AcTransactionEnquiry> TransactionEnquiries { get; set; }
        public virtual AcEmpTransaction EmpTransaction { get; set; }
        public virtual ICollection<AcTransactionAuthority> TransactionAuthorities { get; set; }
        public virtual ICollection<TransactionFile> TransactionFiles { get; set; }
        public virtual ICollection<TransactionAuthorityImage> TransactionAuthorityImages { get; set; }
        public virtual ICollection<AcTransactionNote> TransactionNotes { get; set; }
        /// <summary>
        /// Both collections hold AcTransactionRelated rows, which carry two transaction codes, so a
        /// transaction can appear on either side of a link.
        /// </summary>
        public virtual ICollection<AcTransactionRelated> TransactionRelatedNavigations { get; set; }
        public virtual ICollection<AcTransactionRelated> TransactionRelatedTransRelatedCodeNavigations { get; set; }
        public virtual SecurityUser CreatedByNavigation { get; set; }
        public virtual SecurityUser ModifiedByNavigation { get; set; }
    }
}
