/*
 * Row for statistics on pending transactions: identifying fields, display names, status colour, a
 * comment and PendingAuthorityName. Unlike the list types it has no computed TransactionEncode.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionsForPendingStatisticsDto
{
    public int? TransactionCode { get; set; }
    public int? TransactionSerial { get; set; }
    public byte? TransactionYear { get; set; }
    public string? AuthoritySerial { get; set; }
    public byte LocationCode { get; set; }
    public int AuthorityCode { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? Subject { get; set; }
    public int TransactionStatusCode { get; set; }
    public bool IsExternal { get; set; }
    public string? AuthorityName { get; set; }
    public string? PriorityDegreeName { get; set; }
    public string? TransactionStatusName { get; set; }
    public string? StatusColor { get; set; }
    public string? Comment { get; set; }
    public string? PendingAuthorityName { get; set; }
    /// <summary>
    /// Uses PriorityDegreeCustomDto, not the PriorityDegreeDto used by the other transaction types
    /// shown.
    /// </summary>
    public PriorityDegreeCustomDto? PriorityDegree { get; set; }
}
