/*
 * Defines shared admin communication operations: action notifications for a user, lookups for
 * active transactions, delegations, users by location, statuses and user type levels, a receiving
 * step for transaction authority images, and fixed lookup lists returned as LookupDto.
 */
using Models.TelleTor;

namespace BLL.TelleTor.IAppService.AdminComm;
public interface IAdminCommCommonAppService : ILogData
{
    #region Action Notifications
    List<NotificationDto> GetACActionNotifications(int userCode);
    #endregion

    #region Lookups
    List<Models.TelleTor.AdminComm.TransactionForNotificationDto> GetActiveInOutTransactions(List<int> myAuthoritiesIdz);

    List<Models.TelleTor.AdminComm.BasicData.AuthorityDelegationDto> GetAuthorityDelegation();

    List<SecurityUserDto> GetSecurityUserByLocation(byte locationCode, string filter);

    List<Models.TelleTor.AdminComm.BasicData.TransactionStatusDto> GetEmpTransactionStatuses();

    List<Models.TelleTor.AdminComm.BasicData.SecurityUserLevelDto> GetUserTypeLevels(int userCode);

    /// <summary>
    /// The only void member here; it takes a notification code, a time, the user and a list of
    /// authority codes.
    /// </summary>
    void ReceivingTransactionAuthorityImage(int notificationCode, DateTime dateTime, int userCode, List<int> authorityCodes);
    List<LookupDto> GetTransactionKinds();
    List<LookupDto> GetExceededDurations();
    List<LookupDto> GetConfidentialityDegrees();
    List<LookupDto> GetReadingStatuses();
    #endregion
}
