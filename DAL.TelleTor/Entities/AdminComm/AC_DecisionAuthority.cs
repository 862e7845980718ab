/*
 * Records one authority's receipt of one decision. It links a decision code to an authority code
 * and holds a receipt flag, the receiving user and date, and navigations to the decision, the
 * authority and that user.
 */
#nullable disable
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AC_DecisionAuthority
    {
        public int DecisionAuthorityCode { get; set; }
        public int DecisionCode { get; set; }
        public int AuthorityCode { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string ReceivingDateHijri { get; set; }

        public virtual DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority AC_Authority { get; set; }
        public virtual AcDecision AC_Decision { get; set; }
        public virtual SecurityUser RecievedUser { get; set; }
    }
}
