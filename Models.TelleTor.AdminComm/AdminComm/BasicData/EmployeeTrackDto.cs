/*
 * Links an employee to a track for one transaction type. It carries the codes, the matching names,
 * optional section fields and nested transaction type and track objects. EmployeeTrackValidator
 * checks only the two codes.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class EmployeeTrackDto
    {
        public int? EmployeeTrackCode { get; set; }
        public int? EmployeeCode { get; set; }
        public int TransactionTypeCode { get; set; }
        public int? TrackCode { get; set; }
        public string EmployeeName { get; set; }
        public string TransactionTypeName { get; set; }
        public string TrackName { get; set; }
        public string? SectionName { get; set; }
        public string? SectionCode { get; set; }
        public TransactionTypeDto TransactionType { get; set; }
        public AC_TrackDto Track { get; set; }
    }
}
