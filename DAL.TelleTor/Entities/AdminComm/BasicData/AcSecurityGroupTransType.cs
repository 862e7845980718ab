/*
 * Links a security group code to a transaction type code, with a navigation to the transaction
 * type only.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcSecurityGroupTransType
    {

        public int SecurityGroupTransTypeCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public int TransactionTypeCode { get; set; }

        public virtual AcTransactionType TransactionTypeCodeNavigation { get; set; }
    }
}
