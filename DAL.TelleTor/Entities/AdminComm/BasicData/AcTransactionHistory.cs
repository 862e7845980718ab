/*
 * Logs one status change of a transaction: the new status, who changed it and when, the release
 * authority and an optional export authority, an optional comment and reply code, and receipt
 * fields. Its navigations cover the transaction, the reply, the status, both users and both
 * authorities.
 */
#nullable disable
using System;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTransactionHistory
    {

        public int TransactionHistoryCode { get; set; }
        public int TransactionCode { get; set; }
        public int TransactionStatusCode { get; set; }
        public int ChangedBy { get; set; }
        public DateTime ChangeDate { get; set; }
        public string ChangeDateHijri { get; set; }
        /// <summary>
        /// AuthorityReleaseCode is required while AuthorityExportCode is nullable, so every entry
        /// names a release authority but may lack an export authority.
        /// </summary>
        public int AuthorityReleaseCode { get; set; }
        public Nullable<int> AuthorityExportCode { get; set; }
        public string Comment { get; set; }
        public int? TransactionReplyCode { get; set; }
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string  ReceivingDateHijri { get; set; }


        public virtual AcTransaction TransactionCodeNavigation { get; set; }
        public virtual AcTransactionReply TransactionReplyCodeNavigation { get; set; }
        public virtual AcTransactionStatus TransactionStatusCodeNavigation { get; set; }
        public virtual SecurityUser ChangedByNavigation { get; set; }
        public virtual SecurityUser RecievedByNavigation { get; set; }
        public virtual AC_Authority AC_AuthorityExport { get; set; }
        public virtual AC_Authority AC_AuthorityRelease { get; set; }
    }
}
