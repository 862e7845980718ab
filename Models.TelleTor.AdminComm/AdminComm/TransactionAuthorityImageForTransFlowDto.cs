/*
 * Pairs an image send date with the sending security user and receiving authority details, all
 * nullable.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm
{
    public class TransactionAuthorityImageForTransFlowDto
    {
        public DateTime? SendImageDate { get; set; }
        public SecurityUserDetailDto? SenderSecurityUser { get; set; }
        public AuthorityDetailDto? RecieverAuthority { get; set; }
    }
}
