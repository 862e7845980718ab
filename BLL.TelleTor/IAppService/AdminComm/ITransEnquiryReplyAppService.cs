/*
 * Defines the enquiry reply service contract: paged searches by user or authority, preparing and
 * saving replies with a client time, reply details, and a serial lookup by notification code.
 */
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface ITransEnquiryReplyAppService : ILogData
{
    PagingResult<TransactionEnquiryGridDto> GetTransEnquiryReplySerch(TransactionSearch search, int? userCode);
    PagingResult<TransactionEnquiryGridDto> GetTransEnquiryByAuthority(TransEnquirySearch search);
    TransactionEnquiryReplyPrepareSaveDto GetPrepareTransEnquiryReplyForSave(int? transactionEnquiryId);
    bool Save(TransactionEnquiryReplySaveDto model, DateTime clientDateTime);
    List<Reply> TransactionReplyDetails(int? transactionEnquiryId);
    /// <summary>
    /// The serial comes back as a nullable int.
    /// </summary>
    int? GetTransactionSerial(int notificationCode);
}
