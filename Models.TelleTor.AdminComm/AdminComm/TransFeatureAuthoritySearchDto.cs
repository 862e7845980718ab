/*
 * Search input for authorities on a transaction. It carries the location and transaction codes,
 * optional serial and name filters, AcMode and the caller's own authority details.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransFeatureAuthoritySearchDto
{
    public int LocationCode { get; set; }
    public int TransactionCode { get; set; }
    public string? AuthoritySerial { get; set; }
    public string? AuthorityName { get; set; }
    public int AcMode { get; set; }
    public List<AuthorityDetailDto>? MyAuthorities { get; set; }
}
