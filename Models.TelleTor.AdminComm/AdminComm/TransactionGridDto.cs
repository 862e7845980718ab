/*
 * Row of a transaction list: identifying fields, display names, status colour, priority, and flags
 * for what the caller may do with the row. TransactionEncode is built on read from four stored
 * fields.
 */
using Models.TelleTor.AdminComm.BasicData;


namespace Models.TelleTor.AdminComm;

public class TransactionGridDto
{
    public int? TransactionCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public byte LocationCode { get; set; }
    /// <summary>
    /// Returns an empty string when TransactionSerial is null. Otherwise it returns location,
    /// serial text, year and serial joined by slashes, for example 2/QR/45/9. Null AuthoritySerial
    /// or TransactionYear values become empty segments.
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
    public bool? HaveReplies { get; set; }
    /// <summary>
    /// CanDelete is found only on this row type among the list types shown, beside
    /// CanRevokeTransaction.
    /// </summary>
    public bool CanDelete { get; set; }
    public bool? IsTransactionHasMultiLocation { get; set; }
    public bool? ImageTransaction { get; set; }
    public bool IsHaveOpenEnquiry { get; set; }
    public bool LocationInTransaction { get; set; }
    public bool UserAuthorityInTransaction { get; set; }
    public bool CanRevokeTransaction { get; set; }
}
