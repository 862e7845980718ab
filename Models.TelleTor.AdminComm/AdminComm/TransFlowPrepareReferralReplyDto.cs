/*
 * Gathers the state used to prepare a referral reply: two flags, the reply detail, and two
 * authority lists.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransFlowPrepareReferralReplyDto
{
    public bool IsPendingOnOneAuthority { get; set; }
    public bool CanReferralFromAC { get; set; }
    public TransactionReplyDetailDto TransactionReplyDto { get; set; }
    public List<AuthorityDto> Authorities { get; set; }
    public List<AuthorityDto> ReplyAuthorities { get; set; }

    /// <summary>
    /// Both authority lists start empty, but TransactionReplyDto stays null until it is assigned.
    /// </summary>
    public TransFlowPrepareReferralReplyDto()
    {
        ReplyAuthorities = new ();
        Authorities = new();
    }
}
