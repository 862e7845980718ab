/*
 * Input for saving an enquiry. It repeats TransactionEnquiryGetByIdDto's fields, with the id and
 * AuthorityCode made nullable, and adds NotificationUrl.
 */
namespace Models.TelleTor.AdminComm;

public class TransactionEnquirySaveDto
{
    public int? TransactionEnquiryId { get; set; }
    public int TransactionCode { get; set; }
    public int? AuthorityCode { get; set; }
    public string? Content { get; set; }
    public byte Status { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string? CreationDateHijri { get; set; }
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public string? ReplyContent { get; set; }
    public int? AuthorityUserCode { get; set; }
    public string? PenaltyDepartmentCode { get; set; }
    public string? NotificationUrl { get; set; }
}
