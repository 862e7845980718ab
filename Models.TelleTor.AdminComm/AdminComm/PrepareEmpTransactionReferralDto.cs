/*
 * Data for preparing an employee transaction referral: body, subject, priority, optional code and
 * serial, the count of existing attachments, and lists of user authorities, location authorities
 * and action types. There is no constructor, so all three lists start null.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm
{
    public class PrepareEmpTransactionReferralDto
    {
        public string? EmpTransactionBody { get; set; }
        public string? EmpTransactionSubject { get; set; }
        public int PriorityDegreeCode { get; set; }
        public int? EmpTransactionCode { get; set; }
        public int OldAttachmentCount { get; set; }
        public int? TransactionSerial { get; set; }
        public List<AuthorityDto> UserAuthoritiesList { get; set; }
        public List<AuthorityDto> LocationAuthoritiesList { get; set; }
        public List<ActionTypeDto> ActionTypesList { get; set; }
    }
}
