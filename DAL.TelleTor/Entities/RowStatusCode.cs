namespace DAL.TelleTor.Entities
{
    /// <summary>
    /// AcAuthorityDelegation.RowStatusCode values; 1 is the active row the BLL also reads as a
    /// literal.
    /// </summary>
    public enum RowStatusCode
    {
        Active = 1,
        Deleted = 2
    }
}
