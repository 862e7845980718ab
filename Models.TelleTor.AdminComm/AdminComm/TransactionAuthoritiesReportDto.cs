/*
 * One row of a per-authority transaction report. It holds total, pending and finished counts, each
 * paired with an export count, plus an image count, two double percentages, a date range, a month
 * name, a color and authority identifiers. Nothing here derives the percentages from the counts.
 */
namespace Models.TelleTor.AdminComm
{
    public class TransactionAuthoritiesReportDto
    {
        public string AuthorityName { get; set; }
        public int TransactionsCount { get; set; }
        public int TransactionsExportCount { get; set; }
        public int TransactionsPendingCount { get; set; }
        public int TransactionsExportPendingCount { get; set; }
        public int TransactionsFinishedCount { get; set; }
        public int TransactionsExportFinishedCount { get; set; }
        public int TransactionImageCount { get; set; }
        public double TransactionsPercentage { get; set; }
        public double TransactionsFinishedPercentage { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string color { get; set; }
        public string MonthName { get; set; }
        public int? AuthorityCode { get; set; }
        public string? AuthoritySerial { get; set; }
        public string? AuthorityShortName { get; set; }
    }
}
