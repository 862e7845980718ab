/*
 * Five transaction statuses with fixed values 1 to 5, kept stable.
 */
namespace DAL.TelleTor
{
    public enum TransactionStatuses
    {
        UnderConstruction = 1,
        TransferedToAdminCommunications = 2,
        TransferedToCEO = 3,
        Running = 4,
        Closed = 5
    }
}
