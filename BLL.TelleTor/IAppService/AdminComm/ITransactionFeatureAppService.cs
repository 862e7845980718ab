/*
 * Defines transaction feature operations: listing authorities, sending transaction images, sending
 * to authorities, closing and clearing, preparing and saving emails, export authorities, referral
 * to the main company, pending authorities, revoking a referral, and pending locations.
 * Implementers expose both LogData and SendMailData.
 */
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface ITransactionFeatureAppService : ILogData, ISendMailData
{
    List<TransAuthorityCustomForFeatureDto> GetTransactionAuthorities(TransFeatureAuthoritySearchDto searchDto);
    List<TransactionAuthorityImageDto> GetAuthoritiesForSendTransactionImage(TransFeatureTransImageSearchDto searchDto);
    /// <summary>
    /// The list type returned by GetAuthoritiesForSendTransactionImage is the type this member
    /// takes, so the two can be chained.
    /// </summary>
    bool SendTransactionImageToAuthorities(List<TransactionAuthorityImageDto> transactionAuthorities, byte currentLocationCode, DateTime dateTime);
    bool SendToAuthoritiesSave(TransFeatureSendToAuthoritiesSaveDto dto, DateTime dateTime);
    void CloseTransaction(TransFeatureCloseTransactionSaveDto dto, DateTime date);
    void ClearTransactions(int id);
    TransFeaturePrepareSendEmailDto GetPrepareSendEmail(TransFeatureSendEmailSearch dto);
    bool SaveSendEmail(TransFeatureSendEmailSaveDto dto);
    List<TransAuthorityCustomForFeatureDto> GetUserExportAuthorities(byte locationCode, int? transAuthorityCode, int? transactionCode, bool isDelegate);

    FeaturePrepareReferralMainCompanyDto GetPrepareReferralToMainCompany(int id, byte mainLocationCode, byte locationCode);

    bool SaveReferralToMainCompany(FeatureReferralMainCompanySaveDto dto, DateTime date);

    List<AuthorityDto> GetPendingAuthorities(int transactionCode);

    /// <summary>
    /// Takes the transaction id, two authority codes, a notification URL and a date, and reports
    /// the outcome as a bool.
    /// </summary>
    bool RevokeTransactionReferral(int id, int aCAuthorityCode, int userAuthorityCode, string notificationUrl, DateTime date);

    List<PendingTransactionLocationDto> GetPendingTransactionLocation(TransactionSearch search);
}
