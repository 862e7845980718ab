/*
 * Four counters of incoming, pending, closed and pending outgoing transactions, each starting at
 * 0.
 */
namespace Models.TelleTor.AdminComm
{
    public class IncomingTransPrepareStatisticsDto
    {
        public int IncomingTransCount { get; set; }
        public int PendingTransCount { get; set; }
        public int ClosedTransCount { get; set; }
        public int PendingOutGoingTransCount { get; set; }
    }
}
