/*
 * Links two transactions through TransactionCode and TransactionRelatedCode, each with its own
 * AcTransaction navigation, and records who created the link and when.
 */
#nullable disable
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcTransactionRelated
    {
        public int TransactionRelatedId { get; set; }
        public int TransactionCode { get; set; }
        public int TransactionRelatedCode { get; set; }
        public int CreatedBy { get; set; }
        public string CreationDateHijri { get; set; }
        public DateTime CreationDate { get; set; }

        public virtual AcTransaction TransactionNavigation { get; set; }
        public virtual AcTransaction TransactionRelatedNavigation { get; set; }
    }
}
