/*
 * Defines the dashboard queries for admin communication: statistics keyed by optional authority,
 * mode and location, pending counts, per-authority statistics over a date range and user
 * locations, percentage and monthly chart data, and enquiry statistics. Unlike most contracts here
 * it does not inherit ILogData.
 */
namespace BLL.TelleTor.IAppService.AdminComm;

public interface IAdminCommDashboardAppService
{
    Models.TelleTor.AdminComm.AdminCommDashboardPrepareIndexDto GetPrepareIndex(Models.TelleTor.AdminComm.TransactionSearch search);
    List<Models.TelleTor.AdminComm.TransactionStatistic> GetTransactionsStatistics(int? authorityCode, int acMode, byte locationCode);
    /// <summary>
    /// Takes three authority codes, the optional filter plus acAuthorityCode and ceoAuthorityCode,
    /// with the same acMode and location arguments as GetTransactionsStatistics.
    /// </summary>
    List<Models.TelleTor.AdminComm.TransactionStatistic> GetTransactionsPending(int? authorityCode, int acAuthorityCode, int ceoAuthorityCode, int acMode,
    byte locationCode);
    List<Models.TelleTor.AdminComm.TransactionStatistic> GetTransactionAuthoritiesStatistics(int? authorityCode, DateTime dtFromDate, DateTime dtToDate, List<int> srchUserLocations);
    List<Models.TelleTor.AdminComm.TransactionStatistic> GetTransactionsAuthoritiesPercentageDashboard(Models.TelleTor.AdminComm.TransactionAuthoritiesPercentageSearch search);
    List<Models.TelleTor.AdminComm.TransactionAuthoritiesReportDto> GetTransactionAuthoritiesAllStatistics(Models.TelleTor.AdminComm.TransactionAuthoritiesStatisticsSearch search);
    List<Models.TelleTor.AdminComm.ChartDto> GetTransactionAuthStatisticsPerMonth(int year, List<int> srchUserLocations);
    List<Models.TelleTor.AdminComm.TransactionStatistic> GetTransactionsEnquiryStatistics(int? srcAuthorityCode, byte? currentUserLocationCode);
}
