/*
 * Search input for the send-email feature. LocationCode is a byte here, while the transaction and
 * ACAuthorityCode values are ints, and ACMode is an int.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransFeatureSendEmailSearch
{
    public int TransactionCode { get; set; }
    public int TransSource { get; set; }
    public byte LocationCode { get; set; }
    public int ACAuthorityCode { get; set; }
    public int ACMode { get; set; }
    public List<AuthorityDetailDto>? UserAuthorities { get; set; }
}
