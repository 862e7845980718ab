/*
 * Tracks sending and receiving of a transaction image for one authority: nullable send and receive
 * dates and users, an optional action type, authority serial and name, and a list of nullable byte
 * location codes.
 */
namespace Models.TelleTor.AdminComm
{
    public class TransactionAuthorityImageDto
    {
        public int? TransactionAuthorityImageCode { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }
        public int? ActionTypeCode { get; set; }
        public DateTime? SendImageDate { get; set; }
        public int? SendImageBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public int? ReceivingBy { get; set; }
        public string? AuthoritySerial { get; set; }
        public string? AuthorityName { get; set; }
        public List<byte?> locationCode { get; set; }
    }
}
