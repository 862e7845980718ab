/*
 * Holds a transaction's display values as strings, including its encoded number, authorities,
 * date, priority, subject, action, kind and body; each starts null despite null!.
 */
namespace Models.TelleTor.AdminComm;
public class TransactionFields
{
    public string TransactionEncode{ get; set; } = null!;
    public string ReleaseAuthority { get; set; } = null!;
    public string TransactionDate{ get; set; } = null!;
    public string PriorityDegree{ get; set; } = null!;
    public string Subject{ get; set; } = null!;
    public string ActionType{ get; set; } = null!;
    public string ExportToAuthority{ get; set; } = null!;
    public string TransactionKind{ get; set; } = null!;
    public string Body{ get; set; } = null!;
}
