/*
 * Defines referral, attachment and comment operations for employee transactions;
 * SaveEmpTransactionReferral takes the shared TransactionSaveDto and a client time and returns a
 * bool.
 */
using Models.TelleTor.AdminComm;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface IEmpTransactionFeatureAppService : ILogData, ISendMailData
{
    PrepareEmpTransactionReferralDto GetPrepareEmpTransactionReferral(int id, byte locationCode, DateTime dateTime);
    List<EmpTransactionFileDto> GetEmpTransactionAttachments(int empTransactionCode);
    List<EmpTransactionHistoryDto> GetEmpTransactionComments(int id, bool? isVisible);
    bool SaveEmpTransactionReferral(TransactionSaveDto model, DateTime dateTime);
}
