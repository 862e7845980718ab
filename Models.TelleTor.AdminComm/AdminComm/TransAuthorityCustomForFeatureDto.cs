/*
 * One authority's row for a transaction, with serial and name, IsSelected and IsDisabled flags for
 * choosing, and an optional action type and nullable reply flag.
 */
namespace Models.TelleTor.AdminComm
{
    public class TransAuthorityCustomForFeatureDto
    {
        public int? TransactionAuthorityCode { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }
        public string? AuthoritySerial { get; set; }
        public string? AuthorityName { get; set; }
        public bool IsSelected { get; set; }
        public bool IsDisabled { get; set; }
        public int? ActionTypeCode { get; set; }
        public bool? NeedReply { get; set; }
    }
}
