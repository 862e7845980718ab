/*
 * Types for replying to an enquiry: data for preparing the reply, the reply to save, a wrapper
 * around a reply list, and a FluentValidation validator for the save type. The validator checks
 * only TransactionEnquiryId, so every other field of the save type passes unchecked.
 */
using FluentValidation;

namespace Models.TelleTor.AdminComm;

public class TransactionEnquiryReplyPrepareSaveDto
{
    public int TransactionEnquiryId { get; set; }
    public byte? Status { get; set; }
    public bool IsCEO { get; set; }
    public List<Reply>? ReplyList { get; set; }
}
public class TransactionEnquiryReplySaveDto
{
    public int? TransEnquiryReplyId { get; set; }
    public int TransactionEnquiryId { get; set; }
    public string? ReplyContent { get; set; }
    public int? UserCode { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string? CreationDateHijri { get; set; }
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public byte? Status { get; set; }
    public int ACAuthorityCode { get; set; }
    public int UserAuthorityCode { get; set; }
    public string? NotificationUrl { get; set; }
}

public class TransEnquiryReplyDetailDto
{
    public List<Reply>? ReplyList { get; set; }
}

public class TransactionEnquiryReplyValidator : AbstractValidator<TransactionEnquiryReplySaveDto>
{
    public TransactionEnquiryReplyValidator()
    {
        // WithMessage attaches only to GreaterThan. An id of 0 therefore fails both rules and
        // reports the library's default NotEmpty text along with this message, while a negative id
        // fails GreaterThan alone.
        RuleFor(x => x.TransactionEnquiryId).NotEmpty().GreaterThan(0).WithMessage("TransactionEnquiryId Required");
    }
}
