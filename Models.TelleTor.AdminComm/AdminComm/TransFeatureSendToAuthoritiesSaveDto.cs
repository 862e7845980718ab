/*
 * Input for sending a transaction to several authorities: its source, the current location, the
 * user's authority details and the transaction-authority rows to save.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransFeatureSendToAuthoritiesSaveDto
{
    public int TransSource { get; set; }
    public byte CurrentLocationCode { get; set; }
    public List<AuthorityDetailDto>? UserAuthorities { get; set; }
    public List<TransactionAuthorityDto>? TransactionAuthorities { get; set; }
}
