/*
 * Editable view of one transaction loaded by id, including its authorities, history, replies,
 * files, priority and AuthorityRelease. TransactionPrepareSaveDto creates an instance in its
 * constructor. Its scalar fields match, in the same order, the first block of TransactionSaveDto.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionGetByIdDto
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
    /// <summary>
    /// These collections are null by default; this type never creates them.
    /// </summary>
    public List<TransactionAuthorityDto>? TransactionAuthorities { get; set; }
    public List<TransactionHistoryDto>? TransactionHistories { get; set; }
    public List<TransactionReplyDto>? TransactionReplies { get; set; }
    public PriorityDegreeDto? PriorityDegree { get; set; }
    /// <summary>
    /// AuthorityRelease is a single AuthorityDto, unlike the lists around it.
    /// </summary>
    public AuthorityDto? AuthorityRelease { get; set; }
    public List<TransactionFileDto>? TransactionFiles { get; set; }
}
