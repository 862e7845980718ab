/*
 * Links a transaction to an authority with an optional action type and a NeedReply flag. Receipt
 * fields record whether, by whom and when the transaction was received.
 */
#nullable disable
using System;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTransactionAuthority
    {

        public int TransactionAuthorityCode { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }
        public int? ActionTypeCode { get; set; }
        public bool NeedReply { get; set; }
        /// <summary>
        /// Nullable, so an unset receipt stays distinct from false.
        /// </summary>
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string ReceivingDateHijri { get; set; }


        public virtual AcActionType ActionTypeCodeNavigation { get; set; }
        public virtual AcTransaction TransactionNavigation { get; set; }
        public virtual AC_Authority AuthorityCodeNavigation { get; set; }
    }
}
