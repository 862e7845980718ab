/*
 * Defines the transaction flow contract: preparing the index, related transactions, content and
 * paged replies, histories, comments, authorities and authority images, preparing and checking
 * replies, saving and deleting, and referral of replies. Implementers carry LogData and
 * SendMailData.
 */
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface ITransactionFlowAppService : ILogData, ISendMailData
{
    TransactionFlowPrepareIndexDto PrepareOpenIndex(TransactionFlowSearch search, DateTime dateTime);
    List<TransactionGridDto> GetIncomingTransactionRelated(TransactionFlowSearch searchTransFlow, DateTime dateTime);
    TransactionDetailDto ContentReplies(TransactionFlowSearch searchTransFlow, DateTime dateTime);
    PagingResult<TransactionReplyForTransFlowDto> GetPagingTransactionReplies(TransactionFlowPagingSearch searchFlow);
    List<TransactionHistoryDetailDto> GetTransactionHistories(int transactionCode);
    List<EmpTransactionHistoryDto> GetEmpTransactionComments(int id, bool? isVisible);
    List<TransactionAuthorityDetailDto> GetTransactionAuthorities(int transactionCode);
    List<TransactionAuthorityImageForTransFlowDto> GetTransactionAuthorityImageForTransactionFlow(int transactionCode);
    /// <summary>
    /// isAC defaults to false and userAuthorityCode to 0 when callers omit them.
    /// </summary>
    TransactionFlowPrepareSaveDto GetPrepareToSave(int transactionCode, int? id, byte locationCode, DateTime dateTime, bool isAC = false, int userAuthorityCode = 0);
    bool CheckCanAddReply(TransactionFlowSearch search);
    bool Save(TransactionReplySaveDto model, bool isAdd, DateTime dateTime);
    void Delete(int id);
    TransFlowPrepareReferralReplyDto GetPrepareReferralReply(int transactionReplyCode, byte locationCode, bool isMainLocation, DateTime dateTime);

    bool SaveReferralReply(TransactionReplySaveDto model, DateTime dateTime);

    #region Admin Communication

    /// <summary>
    /// Has the same signature as Save and sits in the Admin Communication region as its
    /// counterpart.
    /// </summary>
    bool SaveAC(TransactionReplySaveDto model, bool isAdd, DateTime dateTime);

    #endregion

    /// <summary>
    /// Takes only an id, while ContentReplies returns the same TransactionDetailDto type from a
    /// search and a time.
    /// </summary>
    TransactionDetailDto GetTransactionDetails(int id);
}
