/*
 * Input for referring a transaction, naming its release and export authorities, a comment, the
 * main location code and a mode.
 */
namespace Models.TelleTor.AdminComm;

public class FeatureReferralMainCompanySaveDto
{
    public int TransactionCode { get; set; }
    public int ReleaseAuthorityCode { get; set; }
    public int ExportAuthorityCode { get; set; }
    public string Comment { get; set; } = null!;
    public byte MainLocationCode { get; set; }
    public int ACMode { get; set; }
}
