/*
 * Row shape for listing enquiries. It has the enquiry fields and display names of
 * TransactionEnquiryDto, but keeps only CreationDate from the audit fields and has no Hijri
 * strings or reply list.
 */
namespace Models.TelleTor.AdminComm;

public class TransactionEnquiryGridDto
{
    public int? TransactionEnquiryId { get; set; }
    public int TransactionCode { get; set; }
    public int? AuthorityCode { get; set; }
    public string? Content { get; set; }
    public byte Status { get; set; }
    public DateTime CreationDate { get; set; }
    public string? PenaltyDepartmentCode { get; set; }
    public string? AuthorityName { get; set; }
    public string? ReplyContent { get; set; }
    public int? AuthorityUserCode { get; set; }
    public string? AuthorityUserName { get; set; }
    public int? LastUserCode { get; set; }
    public string? TransactionSubject { get; set; }
    public string? CeoReplyContent { get; set; }
    public string? PendingUserName { get; set; }
}
