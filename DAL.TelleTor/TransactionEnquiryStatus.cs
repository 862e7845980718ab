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
        CloseEnquiry = 6,
        // The reply workflow's names: New, the accountant's and the releaser's replies, the
        // releaser's or the CEO's forwarded response, the CEO's reply, the completed response.
        New = Pending,
        AccountantReply = AuthorityReply,
        ReleaserReply = DepartmentReply,
        CEOForwardResponse = CEOApprov,
        CEOReply = CEORefus,
        CompleteResponse = CloseEnquiry,
        ReleaserForwardResponse = 7
    }
}
