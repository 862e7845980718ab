/*
 * Criteria for reading a transaction's flow: the transaction or notification, the user's
 * authorities and location, a mode, and flags for viewing replies and for editing.
 */
namespace Models.TelleTor.AdminComm;
public class TransactionFlowSearch
{
    public int? TransactionCode { get; set; }
    public int? NotificationCode { get; set; }
    public List<int?> UserAuthorities { get; set; }
    public byte? LocationCode { get; set; }
    public int? SrchACMode { get; set; }
    public int? UserAuthorityCode { get; set; }
    public bool ViewRepliesOfOtherAuthorities { get; set; }
    public bool IsEdit { get; set; }
}
