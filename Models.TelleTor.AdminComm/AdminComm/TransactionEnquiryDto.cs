/*
 * Shapes an enquiry raised on a transaction: its content, a status byte, audit fields, names for
 * display and the replies given to it. Reply holds one such reply, with its writer's name, its
 * text and an optional date.
 */
namespace Models.TelleTor.AdminComm;

public class TransactionEnquiryDto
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
    public string? PenaltyDepartmentCode { get; set; }
    public string? AuthorityName { get; set; }
    public string? ReplyContent { get; set; }
    public int? AuthorityUserCode { get; set; }
    public string? AuthorityUserName { get; set; }
    public int? LastUserCode { get; set; }
    public string? TransactionSubject { get; set; }
    public string? CeoReplyContent { get; set; }
    public string? PendingUserName { get; set; }
    public List<Reply>? ReplyList { get; set; }
}

/// <summary>
/// TransactionEnquiryReplyPrepareSaveDto and TransEnquiryReplyDetailDto also use this type, so
/// changing its shape affects them too.
/// </summary>
public class Reply
{
    public string? SecurityUserName { get; set; }
    public string? ReplyContent { get; set; }
    /// <summary>
    /// ReplyDate is nullable, so a reply can be carried without a date.
    /// </summary>
    public DateTime? ReplyDate { get; set; }
}
