/*
 * Bundles a transaction with the authority and action type choices for a referral. The constructor
 * starts both lists empty, while the transaction stays null.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm
{
    public class IncomingTransactionReferralPrepareDto
    {
        public IncomingTransactionReferralPrepareDto()
        {
            ActionTypes = [];
            Authorities = [];
        }

        public TransactionGetByIdDto TransactionGetByIdDto { get; set; }
        public List<AuthorityDto> Authorities { get; set; }
        public List<ActionTypeDto> ActionTypes { get; set; }
    }
}
