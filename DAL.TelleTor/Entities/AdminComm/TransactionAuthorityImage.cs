/*
 * Records a transaction sent to an authority, with an optional action type and nullable send and
 * receipt stamps, each made of a date and a user code. Only SendImageBy has a user navigation;
 * ReceivingBy is a bare code.
 */
#nullable disable
using DAL.TelleTor.Entities.AdminComm.BasicData;
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class TransactionAuthorityImage
    {
        public int TransactionAuthorityImageCode { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }
        public int? ActionTypeCode { get; set; }
        public DateTime? SendImageDate { get; set; }
        public int? SendImageBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public int? ReceivingBy { get; set; }

        public virtual AcActionType ActionTypeCodeNavigation { get; set; }
        public virtual AC_Authority AuthorityCodeNavigation { get; set; }
        public virtual SecurityUser SendImageByNavigation { get; set; }
        public virtual AcTransaction TransactionCodeNavigation { get; set; }
    }
}
