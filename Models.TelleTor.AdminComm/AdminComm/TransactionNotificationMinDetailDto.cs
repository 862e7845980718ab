/*
 * Compact transaction view for notifications that still includes authorities, history, replies and
 * priority. TransactionEncode is computed the same way as in the list types.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionNotificationMinDetailDto
{
    public int? TransactionCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public byte LocationCode { get; set; }
    /// <summary>
    /// Because TransactionYear is nullable, a serial with no year gives a string such as 1/AB//30.
    /// A null serial gives an empty string.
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
    public int TransactionStatusCode { get; set; }
    public List<TransactionAuthorityDto>? TransactionAuthorities { get; set; }
    public List<TransactionHistoryDto>? TransactionHistories { get; set; }
    public List<TransactionReplyDto>? TransactionReplies { get; set; }
    public PriorityDegreeDto? PriorityDegree { get; set; }
}
