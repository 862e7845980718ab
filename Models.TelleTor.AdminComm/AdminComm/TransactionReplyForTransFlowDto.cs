/*
 * Carries a transaction reply as shown within a transaction flow: the stored reply fields, names
 * added for the authority, author, status, export authority and action, and the reply's files. It
 * omits the audit, Hijri and history fields that TransactionReplyDetailDto holds.
 */
using System.Collections.Generic;

namespace Models.TelleTor.AdminComm;

public class TransactionReplyForTransFlowDto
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
    public string? ReplyStatusName{ get; set; } = null!;
    public string? ExportAuthorityName{ get; set; } = null!;
    public string? ActionName{ get; set; } = null!;
    /// <summary>
    /// This starts null despite null!, so a list must be assigned before files can be added.
    /// </summary>
    public List<TransactionReplyFileDto> TransactionReplyFiles { get; set; } = null!;
}
