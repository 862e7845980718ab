/*
 * One status change of an employee transaction: status, from-user and optional to-user with names,
 * date and Hijri-named string, comment, optional step number, and nullable visibility and receipt
 * data. ToUserCode is nullable, so a change need not name a recipient.
 */
namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionHistoryDto
    {
        public int EmpTransactionHistoryCode { get; set; }
        public int EmpTransactionCode { get; set; }
        public int EmpTransactionStatusCode { get; set; }
        public int FromUserCode { get; set; }
        public DateTime ChangeDate { get; set; }
        public string? ChangeDateHijri { get; set; }
        public string? Comment { get; set; }
        public string? EmpTransactionStatusName { get; set; }
        public string? FromUserName { get; set; }
        public int? ToUserCode { get; set; }
        public string? ToUserName { get; set; }
        public int? StepNumber { get; set; }
        public bool? IsVisible { get; set; }
        public bool? IsRecieved { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string? ReceivingDateHijri { get; set; }



    }
}
