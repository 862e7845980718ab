/*
 * Defines the contract for email template privileges held by users and groups: reading transaction
 * and reply content per group and optional user, saving per user, per group or from a search DTO,
 * and listing templates by optional type.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IUserAdminTemplatePrivilegeAppService : ILogData
{
    List<SecurityUserTemplateDto> GetUserTransactionContent(int groupId, int? userId);
    List<SecurityUserTemplateDto> GetUserReplayContent(int groupId, int? userId);
    int SaveUserAdminTemplatePrivilege(int userCode, List<SecurityUserTemplateDto> userEmailTemplateLst);
    int SavGroupAdminTemplatePrivilege(int groupCode, List<SecurityUserTemplateDto> groupEmailTemplateLst);
    int Save(UserAdminTemplatePrivilegeSearchDto searchDto);
    /// <summary>
    /// Differs from GetAllTransactionTemplateByType only by the extra userCode parameter.
    /// </summary>
    List<TransactionTemplateDto> GetEmailTemplateByTypeAndUserPrivilege(int? emailTemplateTypeCode, int userCode);
    List<TransactionTemplateDto> GetAllTransactionTemplateByType(int? emailTemplateTypeCode);
}
