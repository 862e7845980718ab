/*
 * Its two values match UnderConstruction and TransferedToAdminCommunications in
 * TransactionStatuses.
 */
namespace DAL.TelleTor
{
    public enum TransactionStatuseEnum
    {
        ReferralToAC = 2,
        UnderConstruction  = 1
   

    }
}
