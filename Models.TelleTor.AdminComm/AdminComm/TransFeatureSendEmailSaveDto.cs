/*
 * Input for emailing one authority about a transaction, with subject, body and notification URL.
 */
namespace Models.TelleTor.AdminComm;

public class TransFeatureSendEmailSaveDto
{
    public int AuthorityCode { get; set; }
    public int TransactionCode { get; set; }
    public string? Subject { get; set; }
    public string? Body { get; set; }
    public string? NotificationUrl { get; set; }
}
