/*
 * Extends QuickSearchDto with employee, transaction type and section filters; SectionCode can hold
 * several sections.
 */
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm.BasicData;

public class AcEmployeeTrackSearchDto : QuickSearchDto
{
 
    public int? EmployeeCode { get; set; }
    public int? TransactionTypeCode { get; set; }
    public bool IsSearch { get; set; }
    public List<string> SectionCode { get; set; }
}
