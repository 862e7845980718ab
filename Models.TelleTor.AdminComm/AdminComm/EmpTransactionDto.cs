/*
 * Stored shape of an employee transaction. It holds the location, employee, type, subject and
 * body, priority and status codes, dates with Hijri-named strings, audit fields, and routing with
 * an optional track and user type. It also holds the transaction's files and history.
 */
namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionDto
    {
        public int? EmpTransactionCode { get; set; }
        public byte LocationCode { get; set; }
        public int EmployeeCode { get; set; }
        public DateTime TransactionDate { get; set; }
        public string? TransactionDateHijri { get; set; }
        public int TransactionTypeCode { get; set; }
        public string? Subject { get; set; }
        public string? Body { get; set; }
        public int PriorityDegreeCode { get; set; }
        public int EmpTransactionStatusCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string? CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string? ModificationDateHijri { get; set; }
        public int RoutingType { get; set; }
        public int? TrackCode { get; set; }
        public int? UserTypeCode { get; set; }
        public bool? IsTransferredToAdmins { get; set; }
        public bool? IsReceived { get; set; }
        public string NotificationUrl { get; set; }
        public string? Comment { get; set; }
        public List<EmpTransactionFileDto>? TransactionFiles { get; set; }
        public List<EmpTransactionHistoryDto>? TransactionHistories { get; set; }
        /// <summary>
        /// Starts both lists empty so a new transaction can take files and history entries without
        /// a null check, even though the properties are typed as nullable.
        /// </summary>
        public EmpTransactionDto()
        {
            TransactionFiles = [];
            TransactionHistories = [];
        }
    }
}
