/*
 * Minimal transaction fields for building a notification. InOutType is a byte, and unlike the list
 * types this one has no computed TransactionEncode.
 */
namespace Models.TelleTor.AdminComm;


public class TransactionForNotificationDto
{
    public int? TransactionCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte InOutType { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public byte LocationCode { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? Subject { get; set; }
}
