/*
 * Input for updating an employee transaction by code: new status, optional body and comment,
 * notification URL, date and an optional list of files.
 */
namespace Models.TelleTor.AdminComm
{
    public class UpdateTransactionDto
    {
        public int EmpTransactionCode { get; set; }
        public string? Comment { get; set; }
        public string NotificationUrl { get; set; }
        public DateTime Date { get; set; }
        public string? Body { get; set; }
        public int EmpTransactionStatusCode { get; set; }
        public List<EmpTransactionFileDto>? TransactionFiles { get; set; }
    }
}
