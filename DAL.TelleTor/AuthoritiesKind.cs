/*
 * Three authority kinds with fixed values 1 to 3, kept stable.
 */
namespace DAL.TelleTor
{
    public enum AuthoritiesKind
    {
        CEO = 1,
        AC = 2,
        Other = 3


    }
}
