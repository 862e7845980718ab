/*
 * Input for closing a transaction: which transaction, its TransSource, an optional comment, and
 * the acting user's authority code beside their authority details.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransFeatureCloseTransactionSaveDto
{
    public int TransactionCode { get; set; }
    public int TransSource { get; set; }
    public string? Comment { get; set; }
    public int UserAuthorityCode { get; set; }
    public List<AuthorityDetailDto>? UserAuthorities { get; set; }
}
