/*
 * Reduced transaction view with code, date, subject, routing, optional track, priority name,
 * employee and type name; UpdateTransactionCustomDataDto nests it.
 */
namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionMinDetailDto
    {
        public int? EmpTransactionCode { get; set; }
        public DateTime TransactionDate { get; set; }
        public string? Subject { get; set; }
        public string? ModificationDateHijri { get; set; }
        public int RoutingType { get; set; }
        public int? TrackCode { get; set; }
        public string? PriorityDegreeName { get; set; }
        public string? EmployeeName { get; set; }
        public int EmployeeCode { get; set; }
        public string? TransactionTypeName { get; set; }
    }
}
