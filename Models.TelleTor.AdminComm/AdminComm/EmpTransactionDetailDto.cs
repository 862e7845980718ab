/*
 * Full display view of one employee transaction. It carries the stored fields of EmpTransactionDto
 * plus resolved names and colors, its files and history, a nested PriorityDegreeDto and flags that
 * drive the actions offered. It has no constructor, so TransactionFiles, TransactionHistories and
 * PriorityDegree stay null until assigned.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionDetailDto
    {
        public int? EmpTransactionCode { get; set; }
        public int EmployeeCode { get; set; }
        public byte LocationCode { get; set; }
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
        public List<EmpTransactionFileDto>? TransactionFiles { get; set; }
        public List<EmpTransactionHistoryDto>? TransactionHistories { get; set; }
        public string? PriorityDegreeName { get; set; }
        public string PriorityDegreeColor { get; set; }
        public string? EmpTransactionStatusName { get; set; }
        public string? StatusColor { get; set; }
        public string? Comment { get; set; }
        public string CreatedByName { get; set; }
        public string? ModifiedByName { get; set; }
        public string? EmployeeName { get; set; }
        public string? TransactionTypeName { get; set; }
        public string? TrackName { get; set; }
        public string? UserTypeName { get; set; }
        /// <summary>
        /// CanReferral, IsLastStepInTrack and the nullable transfer and receipt flags are plain
        /// values set by whatever builds this object; nothing here computes them.
        /// </summary>
        public bool CanReferral { get; set; }
        public bool? IsTransferredToAdmins { get; set; }
        public bool? IsReceived { get; set; }
        public string NotificationUrl { get; set; }
        /// <summary>
        /// Carries the priority as an object alongside the flat PriorityDegreeCode,
        /// PriorityDegreeName and PriorityDegreeColor, and nothing here keeps those in step.
        /// </summary>
        public PriorityDegreeDto PriorityDegree { get; set; }
        public bool IsLastStepInTrack { get; set; }
    }
}
