/*
 * Stores the path of one file attached to a transaction reply, keyed by TransactionReplyCode, with
 * a navigation back to the reply.
 */
#nullable disable
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class TransactionReplyFile
    {
        public int TransactionReplyFileCode { get; set; }
        public int TransactionReplyCode { get; set; }
        public string FilePath { get; set; }

        public virtual AcTransactionReply TransactionReply { get; set; }
    }
}
