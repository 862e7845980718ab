/*
 * Adds an optional transaction code filter to QuickSearchDto.
 */
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm;

public class TransEnquirySearch : QuickSearchDto
{
  
    public int? TransactionCode { get; set; }
}
