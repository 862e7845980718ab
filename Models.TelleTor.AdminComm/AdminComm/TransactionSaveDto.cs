/*
 * Input for saving a transaction together with its authorities, history, replies, files and a list
 * of int codes, plus a FluentValidation validator for it. The validator covers LocationCode,
 * AuthorityCode, Subject and PriorityDegreeCode, and each message comes from AdminCommRes.
 */
using FluentValidation;
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm;

public class TransactionSaveDto
{
    public int? TransactionCode { get; set; }
    public byte LocationCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? TransactionDateHijri { get; set; }
    public string? Subject { get; set; }
    public string? Body { get; set; }
    public int PriorityDegreeCode { get; set; }
    public int AuthorityCode { get; set; }
    public byte? ConfidentialityDegree { get; set; }
    public byte? BodyConfidentialityDegree { get; set; }
    public int TransactionStatusCode { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string? CreationDateHijri { get; set; }
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public bool IsExternal { get; set; }
    public int? EmpTransactionCode { get; set; }
    public int? TransactionCategoryCode { get; set; }
    public int? TransactionTemplateCode { get; set; }
    public string? AuthorityContent { get; set; }
    public string? Comment { get; set; }
    public bool IsMainLocation { get; set; }
    public byte CurrentUserLocationCode { get; set; }
    public byte MainLocationCode { get; set; }
    public int? AuthorityExportCode { get; set; }
    public bool IsUpdateRequest { get; set; }
    public string? NotificationUrl { get; set; }
    public int UserAuthorityCode { get; set; }
    public int ACAuthorityCode { get; set; }
    /// <summary>
    /// TransactionSaveValidator checks neither these lists nor their items.
    /// </summary>
    public List<TransactionAuthorityDto>? TransactionAuthorities { get; set; }
    public List<TransactionHistoryDto>? TransactionHistories { get; set; }
    public List<TransactionReplyDto>? TransactionReplies { get; set; }
    public List<TransactionFileDto>? TransactionFiles { get; set; }
    public List<int>? LstEmpTransHistoryCode { get; set; }
}

public class TransactionSaveValidator : AbstractValidator<TransactionSaveDto>
{
    public TransactionSaveValidator()
    {
        RuleFor(x => x.LocationCode)
            .NotNull()
            .WithMessage(AdminCommRes.LocationCodeRequired);
        // WithMessage binds to GreaterThan, the last rule in the chain, so 0 or any negative code
        // reports AuthorityRequired.
        RuleFor(x => x.AuthorityCode)
            .NotNull().GreaterThan(0)
            .WithMessage(AdminCommRes.AuthorityRequired);
        // NotEmpty rejects null, an empty string and whitespace-only text such as three spaces,
        // and each of these reports SubjectRequired. A null Subject also trips NotNull, whose
        // message is the library default.
        RuleFor(x => x.Subject)
            .NotNull().NotEmpty()
            .WithMessage(AdminCommRes.SubjectRequired);
        // Follows the same pattern as AuthorityCode: PriorityDegreeCode must be at least 1, or
        // PriorityDegreeRequired is reported.
        RuleFor(x => x.PriorityDegreeCode)
            .NotNull().GreaterThan(0)
            .WithMessage(AdminCommRes.PriorityDegreeRequired);
    }
}
