/*
 * Links a security user to a transaction type code, with navigations to both the user and the
 * transaction type.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcSecurityUserTransType
    {
        public int SecurityUserTransTypeCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int TransactionTypeCode { get; set; }

        public virtual SecurityUser SecurityUserCodeNavigation { get; set; }
        public virtual AcTransactionType TransactionTypeCodeNavigation { get; set; }
    }
}
