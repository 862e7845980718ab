/*
 * Employee transaction search criteria extending QuickSearchDto. Every criterion is nullable, so
 * none is required, and the two dates form a from-to pair on transaction date.
 */
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm
{
    public class EmpTransactionSearchDto : QuickSearchDto
    {
        public string? SrchSubject { get; set; }
        public DateTime? SrchTransactionDate { get; set; }
        public DateTime? SrchToTransactionDate { get; set; }
        public int? SrchPriorityDegreeCode { get; set; }
        public int? SrchEmpTransactionStatusCode { get; set; }
        public byte? SrchLocationCode { get; set; }
        public int? SrchUserCode { get; set; }
        public int? SrchTransactionTypeCode { get; set; }
        public int? SrchEmployeeCode { get; set; }
    }
}
