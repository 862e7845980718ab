/*
 * One file of an employee transaction, with a path, raw byte content and an IsVisible flag.
 */
namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionFileDto
    {
        public int EmpTransactionFileCode { get; set; }
        public int EmpTransactionCode { get; set; }
        public string? FilePath { get; set; }
        public bool IsVisible { get; set; }
        public byte[] Content { get; set; }
    }
}
