/*
 * Names the two authority levels, department and section, with fixed values 1 and 2.
 */
namespace DAL.TelleTor
{
    public enum TransactionAuthorityLevel
    {
        Department = 1,
        section = 2


    }
}
