/*
 * Filters for transaction images; AuthorityCode and each location code may be null.
 */
namespace Models.TelleTor.AdminComm;

public class TransFeatureTransImageSearchDto
{
    public int TransactionCode { get; set; }
    public int? AuthorityCode { get; set; }
    public List<byte?>? ListLocationCode { get; set; }
}
