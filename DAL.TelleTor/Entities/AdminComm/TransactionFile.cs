/*
 * Stores the path of one file attached to a transaction, keyed by TransactionCode.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm
{
    public class TransactionFile
    {
        public int TransactionFileCode { get; set; }
        public int TransactionCode { get; set; }
        public string FilePath { get; set; }

        public virtual AcTransaction TransactionCodeNavigation { get; set; }
    }
}
