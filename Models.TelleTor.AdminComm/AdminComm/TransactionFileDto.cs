/*
 * Holds one transaction file: optional codes, a path, raw Content bytes, and FromEmpTrans, which
 * defaults to false.
 */
namespace Models.TelleTor.AdminComm
{
    public class TransactionFileDto
    {
        public int? TransactionFileCode { get; set; }
        public int? TransactionCode { get; set; }
        public string? FilePath { get; set; }
        public bool FromEmpTrans { get; set; } = false;
        public byte[] Content {  get; set; } 
    }
}
