/*
 * List item for incoming transactions, with display names, a status colour, the priority object
 * and per-row flags about receipt, replies, open enquiries and the caller's link to the
 * transaction. TransactionEncode and TransactionDateStr are computed from stored fields on every
 * read.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionForIncomingDto
{
    public int? TransactionCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public byte LocationCode { get; set; }
    /// <summary>
    /// Returns an empty string when TransactionSerial is null. Otherwise it returns location,
    /// serial text, year and serial joined by slashes, for example 7/XY/46/5. A null
    /// TransactionYear leaves its slot empty.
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
    public DateTime TransactionDate { get; set; }
    public string? TransactionDateHijri { get; set; }
    /// <summary>
    /// Uses yyyy-MM-dd under the current culture's calendar and is recomputed on each read.
    /// </summary>
    public string? TransactionDateStr => TransactionDate.ToString("yyyy-MM-dd");
    public string? Subject { get; set; }
    public int TransactionStatusCode { get; set; }
    public int CreatedBy { get; set; }
    public bool IsExternal { get; set; }
    public string? AuthorityName { get; set; }
    public string? PriorityDegreeName { get; set; }
    public string? TransactionCategoryName { get; set; }
    public string? TransactionStatusName { get; set; }
    public string? StatusColor { get; set; }
    public PriorityDegreeDto? PriorityDegree { get; set; }
    public bool? IsReceived { get; set; }
    public bool? IsTransactionHasMultiLocation { get; set; }
    public bool? HaveReplies { get; set; }
    public bool? ImageTransaction { get; set; }
    public bool IsHaveOpenEnquiry { get; set; }
    public bool LocationInTransaction { get; set; }
    public bool UserAuthorityInTransaction { get; set; }
    public bool CanRevokeTransaction { get; set; }
}
