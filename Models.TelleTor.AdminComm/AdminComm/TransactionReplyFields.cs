/*
 * Holds a reply's display values as strings: the transaction number, authority, date, comment and
 * author name, each null until assigned.
 */
namespace Models.TelleTor.AdminComm;
public class TransactionReplyFields
{
    public string TransactionEncode { get; set; } = null!;
    public string AuthorityName { get; set; } = null!;
    public string ReplyDate { get; set; } = null!;
    public string Comment { get; set; } = null!;
    public string CreatedByName{ get; set; } = null!;
}
