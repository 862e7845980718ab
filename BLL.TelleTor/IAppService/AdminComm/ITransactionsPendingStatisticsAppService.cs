/*
 * Declares one query for pending transactions, taking the same authority, mode and location inputs
 * as the dashboard's pending query plus a type.
 */
namespace BLL.TelleTor.IAppService.AdminComm;

public interface ITransactionsPendingStatisticsAppService
{
    List<Models.TelleTor.AdminComm.TransactionsForPendingStatisticsDto> GetTransactionModelsPending(
        int? authorityCode, int acAuthorityCode, int ceoAuthorityCode, int acMode, int type, byte locationCode);
}
