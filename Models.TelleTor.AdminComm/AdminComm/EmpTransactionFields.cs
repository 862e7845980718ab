/*
 * Employee transaction values as display strings: date, priority, subject, type and employee name.
 */
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionFields
    {
        public string? TransactionDate { get; set; }
        public string? PriorityDegree { get; set; }
        public string? Subject { get; set; }
        public string? TransactionType { get; set; }
        public string? EmployeeName { get; set; }
    }
}
