/*
 * Row shape for transaction lists: code, date, subject, status, creator and routing, with names
 * and colors for priority and status, plus the referral, transfer and receipt flags. Unlike the
 * detail view, it carries no body, files or history.
 */
namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionGridDto
    {
        public int? EmpTransactionCode { get; set; }
        public DateTime TransactionDate { get; set; }
        public string? Subject { get; set; }
        public int EmpTransactionStatusCode { get; set; }
        public int CreatedBy { get; set; }
        public int RoutingType { get; set; }
        public string? PriorityDegreeName { get; set; }
        public string? PriorityDegreeColor { get; set; }
        public string? EmpTransactionStatusName { get; set; }
        public string? StatusColor { get; set; }
        public string? Comment { get; set; }
        public string? EmployeeName { get; set; }
        public string? TransactionTypeName { get; set; }
        public bool CanReferral { get; set; }
        public bool? IsTransferredToAdmins { get; set; }
        public bool? IsReceived { get; set; }

    }
}
