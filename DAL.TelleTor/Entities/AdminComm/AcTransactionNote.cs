/*
 * Stores a free-text note on a transaction with who created it and when. It has no modification
 * fields, so the model records no edits to a note.
 */
#nullable disable
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcTransactionNote
    {
        public int TransactionNoteCode { get; set; }
        public int TransactionCode { get; set; }
        public string Note { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }

        public virtual AcTransaction TransactionCodeNavigation { get; set; }
    }
}
