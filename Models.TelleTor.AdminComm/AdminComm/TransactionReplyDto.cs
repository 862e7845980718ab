/*
 * Holds the stored fields of one reply to a transaction: confidentiality levels, replying and
 * export authorities, status, body, template, action, and audit data with Hijri date strings.
 */
namespace Models.TelleTor.AdminComm;

public class TransactionReplyDto
{
    /// <summary>
    /// Being nullable, TransactionReplyCode can carry null for a reply that has not been stored.
    /// </summary>
    public int? TransactionReplyCode { get; set; }
    public int TransactionCode { get; set; }
    public byte? ConfidentialityDegree { get; set; }
    public byte? BodyConfidentialityDegree { get; set; }
    public int AuthorityCode { get; set; }
    public int ReplyStatusCode { get; set; }
    public string? ReplyBody { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    /// <summary>
    /// This has no initializer, so it is null on a new instance even though it is declared as a
    /// non-nullable string.
    /// </summary>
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
}
