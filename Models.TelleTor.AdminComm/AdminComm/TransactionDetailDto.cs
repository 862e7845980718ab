/*
 * Read model holding a transaction's full details, its authorities, files and replies, and display
 * names beside the codes it carries. Two properties are computed on each read and are never
 * stored: TransactionEncode joins four identifying fields, and TransactionDateStr formats
 * TransactionDate.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionDetailDto
{
    public int? TransactionCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public byte LocationCode { get; set; }
    /// <summary>
    /// Has no setter and is rebuilt on every read. Without a TransactionSerial it returns an empty
    /// string. Otherwise it returns LocationCode/AuthoritySerial/TransactionYear/TransactionSerial,
    /// so location 3, serial text AB, year 45 and serial 120 give 3/AB/45/120. A null
    /// AuthoritySerial or TransactionYear leaves an empty slot, as in 3//45/120.
    /// </summary>
    public string? TransactionEncode
    {
        get
        {
            if (!TransactionSerial.HasValue)
                return string.Empty;
            return $"{LocationCode}/{AuthoritySerial}/{TransactionYear}/{TransactionSerial}";
        }
    }
    public int AuthorityCode { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? TransactionDateHijri { get; set; }
    /// <summary>
    /// Formatted under the current culture, whose calendar supplies the year, month and day.
    /// TransactionDateHijri is a separate stored string and is not derived here.
    /// </summary>
    public string? TransactionDateStr => TransactionDate.ToString("yyyy-MM-dd");
    public string? Subject { get; set; }
    public string? Body { get; set; }
    public int PriorityDegreeCode { get; set; }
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
    public int? TransactionTemplateCode { get; set; }
    public string? AuthorityContent { get; set; }
    public List<TransactionAuthorityDto>? TransactionAuthorities { get; set; }
    public List<TransactionFileDto>? TransactionFiles { get; set; }
    public string? AuthorityName { get; set; }
    public string? CreatedByName { get; set; }
    public int? EmpTransactionCode { get; set; }
    public string? ModifiedByName { get; set; }
    public string? PriorityDegreeName { get; set; }
    public string? TransactionCategoryName { get; set; }
    public string? TransactionStatusName { get; set; }
    public bool? IsTransactionHasMultiLocation { get; set; }
    public List<TransactionReplyForTransFlowDto>? TransactionReplies { get; set; }
}
