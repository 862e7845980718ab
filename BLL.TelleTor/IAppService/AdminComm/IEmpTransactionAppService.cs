/*
 * Defines the employee transaction service contract: paged search and archived search, history,
 * add and edit, lookup, delete, closing with a comment and dates, detail views, and accept, update
 * and update request steps. Implementers carry both LogData and SendMailData.
 */
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface IEmpTransactionAppService : ILogData, ISendMailData
{
    PagingResult<EmpTransactionGridDto> GetEmpTransactionsSearch(EmpTransactionSearchDto search);
    List<EmpTransactionHistoryDto> GetEmpTransactionHistory(int id);
    bool Edit(EmpTransactionDto model);
    bool Add(EmpTransactionDto model);
    EmpTransactionDto GetById(int id);
    void Delete(int id);
    void CloseTransaction(int id, string comment, DateTime date, string dateHijri);

    /// <summary>
    /// isReferral defaults to false when callers omit it.
    /// </summary>
    EmpTransactionDetailDto GetTransactionDetail(int id, bool isReferral = false);
    EmpTransactionMinDetailDto GetTransactionMinDetail(int id);
    void AcceptTransaction(AcceptTransactionDto dto);
    void UpdateTransaction(AcceptTransactionDto dto);
    void RequestUpdate(UpdateTransactionDto dto);
    UpdateTransactionCustomDataDto PrepareUpdateTransaction(int id);
    void UpdateTransactionHistoryReceiving(int id, DateTime date);

    PagingResult<EmpTransactionArchievedDto> GetEmpArchievedTransactions(EmpTransactionSearchDto search);
}
