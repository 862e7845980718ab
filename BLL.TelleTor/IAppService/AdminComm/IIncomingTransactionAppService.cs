/*
 * Defines the incoming transaction service contract: paged and unpaged reads, statistics, referral
 * preparation and save, lookup, priority change, related transactions, and sending, listing and
 * editing enquiries. Many members take a DateTime supplied by the caller.
 */
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface IIncomingTransactionAppService : ILogData, ISendMailData
{
    /// <summary>
    /// isForRelated switches the query.
    /// </summary>
    PagingResult<TransactionGridDto> GetIncomingTransactionsPaging(TransactionSearch search, DateTime dateTime, bool isForRelated);

    IncomingTransPrepareStatisticsDto GetStatistics(TransactionSearch search);

    /// <summary>
    /// Returns an unpaged list, unlike GetIncomingTransactionsPaging, and takes no isForRelated
    /// flag.
    /// </summary>
    List<TransactionGridDto> GetIncomingTransaction_Read(TransactionSearch search, DateTime dateTime);

    IncomingTransactionReferralPrepareDto GetPrepareReferralTransaction(int transactionCode, bool isExternal, DateTime dateTime);

    bool SaveReferral(TransactionSaveDto model, DateTime dateTime);

    TransactionGetByIdDto GetTransactionById(int id);
    void EditTransactionChangePriority(int transactionCode, int priorityDegreeCode, int CurrentUserAuthorityCode, DateTime dateTime);
    void SaveTransactionRelated(List<TransactionRelatedDto> transactionRelated, DateTime dateTime);

    IncomingPrepareSendTransEnquiryDto GetPrepareSendTransEnquiry(int transactionCode);

    bool SaveTransEnquiry(TransactionEnquirySaveDto model);

    PagingResult<TransactionEnquiryDto> GetTransactionEnquiry(int transactionCode, PagingRequest pagingRequest);

    /// <summary>
    /// Takes an isEdit flag and returns the enquiry DTO in both cases.
    /// </summary>
    TransactionEnquiryDto EditTransactionEnquiry(int transactionEnquiryId, bool isEdit);
}
