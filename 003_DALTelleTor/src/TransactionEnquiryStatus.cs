namespace DAL.TelleTor
{
    /// <summary>
    /// Enquiry progress codes start at zero, so a default int reads as Pending.
    /// </summary>
    public enum TransactionEnquiryStatus
    {
        Pending = 0,
        AuthorityReply = 1,
        DepartmentReply = 2,
        CEOApprov = 3,
        CEORefus = 4,
        Penalty = 5,
        CloseEnquiry = 6
    }
}
