/*
 * Defines the input for saving a transaction reply, together with its FluentValidation rules. The
 * DTO adds to the stored reply fields the attached files, history rows, a comment, the location
 * and authority context of the saving user, a notification URL, and flags such as IsUpdateRequest
 * and IsCeoAuthority. The validator checks only the two authority codes and the template.
 */
using FluentValidation;
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm;

public class TransactionReplySaveDto
{
    public int? TransactionReplyCode { get; set; }
    public int TransactionCode { get; set; }
    public byte? ConfidentialityDegree { get; set; }
    public byte? BodyConfidentialityDegree { get; set; }
    public int AuthorityCode { get; set; }
    public int ReplyStatusCode { get; set; }
    public string? ReplyBody { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string CreationDateHijri { get; set; }
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public int ExportAuthorityCode { get; set; }
    public int? RecommendedAuthorityCode { get; set; }
    public int? ActionTypeCode { get; set; }
    public int? PriorityDegreeCode { get; set; }
    public int? TransactionTemplateCode { get; set; }
    public string? AuthorityContent { get; set; }
    public List<TransactionReplyFileDto> TransactionReplyFiles { get; set; }
    public List<TransactionHistoryDto> TransactionReplyHistories { get; set; }
    public string Comment { get; set; }
    public bool IsMainLocation { get; set; }
    public byte MainLocationCode { get; set; }
    public byte LocationCode { get; set; }
    /// <summary>
    /// AuthorityExportCode is separate from ExportAuthorityCode; the validator checks only
    /// ExportAuthorityCode.
    /// </summary>
    public int AuthorityExportCode { get; set; }
    public int UserAuthorityCode { get; set; }
    public bool IsCeoAuthority { get; set; }
    public string NotificationUrl { get; set; }
    public bool IsUpdateRequest { get; set; }
    public int ACAuthorityCode {get; set;}
}
public class TransactionReplySaveValidator : AbstractValidator<TransactionReplySaveDto>
{
    public TransactionReplySaveValidator()
    {
        // For an int, NotEmpty already fails on zero, so GreaterThan(0) only adds the rejection of
        // negatives, and both rules report the same message.
        RuleFor(x => x.AuthorityCode)
            .NotEmpty().WithMessage(AdminCommRes.AuthorityRequired)
            .GreaterThan(0).WithMessage(AdminCommRes.AuthorityRequired);
        // This follows the same pair of rules as AuthorityCode, using its own message for zero or
        // negative codes.
        RuleFor(x => x.ExportAuthorityCode)
            .NotEmpty().WithMessage(AdminCommRes.ExportAuthorityRequired)
            .GreaterThan(0).WithMessage(AdminCommRes.ExportAuthorityRequired);
        // NotEmpty fails when TransactionTemplateCode is null, and no range rule follows, unlike
        // the two authority codes.
        RuleFor(x => x.TransactionTemplateCode)
            .NotEmpty().WithMessage(AdminCommRes.TemplateTypeRequired);
    }
}
