/*
 * Gathers the data for preparing a transaction flow save: a priority degree, the reply, the
 * pending and reply authorities, and earlier reply histories.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionFlowPrepareSaveDto
{
    public int PriorityDegreeCode { get; set; }
    public TransactionReplyDto TransactionReplyDto { get; set; }
    public List<AuthorityDto> PendingAuthorities { get; set; }
    public List<AuthorityDto> ReplyAuthorities { get; set; }
    public List<TransactionHistoryDetailDto> TransactionReplyHistories { get; set; }

    /// <summary>
    /// All three lists start empty, while TransactionReplyDto stays null until it is set.
    /// </summary>
    public TransactionFlowPrepareSaveDto()
    {
        ReplyAuthorities = new();
        PendingAuthorities = new();
        TransactionReplyHistories = new();
    }
}
