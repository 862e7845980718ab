/*
 * Two shapes of a transaction-to-authority link. TransactionAuthorityDto holds the stored codes, a
 * required NeedReply, and nullable receipt data: flag, user, date and Hijri-named string.
 * TransactionAuthorityDetailDto is a display form that carries action type and authority names
 * where the first carries the action type code.
 */
namespace Models.TelleTor.AdminComm
{
    public class TransactionAuthorityDto
    {
        public int? TransactionAuthorityCode { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }

        public int? ActionTypeCode { get; set; }
        public bool NeedReply { get; set; }
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string? ReceivingDateHijri { get; set; }


    }

    public class TransactionAuthorityDetailDto
    {
        public int TransactionAuthorityCode { get; set; }
        public int TransactionCode { get; set; }
        public int AuthorityCode { get; set; }
        public bool NeedReply { get; set; }
        public string? ActionTypeName { get; set; }
        public string? AuthorityName { get; set; }

    }
}
