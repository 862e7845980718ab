/*
 * Carries a transaction reply for display: the stored reply fields, names added for the
 * authorities, author, status and action, Hijri date strings, and the reply's history and file
 * lists. Unlike TransactionReplyDto, its TransactionReplyCode is a plain int rather than a
 * nullable one.
 */
using System.Collections.Generic;

namespace Models.TelleTor.AdminComm;

public class TransactionReplyDetailDto
{
    public int TransactionReplyCode { get; set; }
    public int TransactionCode { get; set; }
    public byte? ConfidentialityDegree { get; set; }
    public byte? BodyConfidentialityDegree { get; set; }
    public int AuthorityCode { get; set; }
    public int ReplyStatusCode { get; set; }
    public string? ReplyBody { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public int ExportAuthorityCode { get; set; }
    public int? PriorityDegreeCode { get; set; }
    public int? TransactionTemplateCode { get; set; }
    public string? AuthorityContent { get; set; }
    public string AuthorityName{ get; set; } = null!;
    public string CreatedByName{ get; set; } = null!;
    /// <summary>
    /// These names are declared nullable yet given null!, so they start null either way and readers
    /// must allow for null.
    /// </summary>
    public string? ReplyStatusName{ get; set; } = null!;
    public string? ExportAuthorityName{ get; set; } = null!;
    public string? ActionName{ get; set; } = null!;
    public string TransactionEncode { get; set; }
    public string? ModifiedByName { get; set; }
    public string CreationDateHijri{ get; set; } = null!;
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public int? RecommendedAuthorityCode { get; set; }
    public int? ActionTypeCode { get; set; }
    public bool? IsTransactionHasMultiLocation { get; set; }
    
    /// <summary>
    /// TransactionReplyHistories has no initializer, and TransactionReplyFiles starts null despite
    /// null!, so both stay null until they are filled.
    /// </summary>
    public List<TransactionHistoryDetailDto> TransactionReplyHistories { get; set; }
    public List<TransactionReplyFileDto> TransactionReplyFiles { get; set; } = null!;
}
