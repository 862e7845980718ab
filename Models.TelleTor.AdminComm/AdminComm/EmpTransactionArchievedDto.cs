/*
 * Row shape for archived employee transactions: code, date, subject, routing type, employee and
 * type names, and the priority as a name and a color string.
 */
namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionArchievedDto
    {
        public int? EmpTransactionCode { get; set; }
        public DateTime TransactionDate { get; set; }
        public string? Subject { get; set; }
        public int RoutingType { get; set; }
        public string? PriorityDegreeName { get; set; }
        public string? PriorityDegreeColor { get; set; }
        public string? EmployeeName { get; set; }
        public string? TransactionTypeName { get; set; }
    }
}
