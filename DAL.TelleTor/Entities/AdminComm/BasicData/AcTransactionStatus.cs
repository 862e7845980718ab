/*
 * Lookup of statuses with names, a colour and optional visibility, shared by transactions, replies
 * and history entries. The constructor creates all three collections empty, so rows can be added
 * without null checks.
 */
#nullable disable
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTransactionStatus
    {

        public AcTransactionStatus()
        {
            AcTransactionHistories = new HashSet<AcTransactionHistory>();
            AcTransactionReplies = new HashSet<AcTransactionReply>();
            AcTransactions = new HashSet<AcTransaction>();
        }

        public int TransactionStatusCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string StatusColor { get; set; }
        /// <summary>
        /// Nullable&lt;bool&gt;, so IsVisible may be unset as well as true or false.
        /// </summary>
        public Nullable<bool> IsVisible { get; set; }

        public virtual ICollection<AcTransactionHistory> AcTransactionHistories { get; set; }
        public virtual ICollection<AcTransactionReply> AcTransactionReplies { get; set; }
        public virtual ICollection<AcTransaction> AcTransactions { get; set; }
    }
}
