/*
 * Holds one file of a transaction reply: its code, the code of the reply it belongs to, an
 * optional path, and its raw bytes.
 */
namespace Models.TelleTor.AdminComm
{
    public class TransactionReplyFileDto
    {
        public int TransactionReplyFileCode { get; set; }
        public int TransactionReplyCode { get; set; }
        public string? FilePath { get; set; }
        public byte[] Content { get; set; } = null!;
    }
}
