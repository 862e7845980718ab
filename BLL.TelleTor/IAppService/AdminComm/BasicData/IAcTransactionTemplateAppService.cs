/*
 * Defines the transaction template service contract, covering template listing and search, detail
 * lookups, save and delete, default template and body lookups, and the per-user template privilege
 * operations in the User Template region. Implementers also expose the LogData property through
 * ILogData.
 */
using Models.TelleTor;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Dto;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IAcTransactionTemplateAppService : ILogData
{
    List<TransactionTemplateDto> GetAll();

    PagingResult<TransactionTemplateDto> GetAllSearch(TransactionTemplateSearchDto searchDto);

    TransactionTemplateDto GetTemplateDetail(int id);

    TransactionTemplateDto GetById(int id);

    /// <summary>
    /// Takes a list of ids and returns EmailTemplateTypeDto entries, not TransactionTemplateDto.
    /// </summary>
    List<EmailTemplateTypeDto> GetTransactionTemplateTypeByIDz(List<int> idz);

    int Delete(int id);
    int Save(TransactionTemplateDto model, int id=0);

    TransactionTemplateDto GetDefaultByEmailTemplateTypeCode(int emailTemplateTypeCode);
    string GetTemplateBodyById(int transactionTemplateCode);

    /// <summary>
    /// Takes a location code plus a list of group ids and returns security users.
    /// </summary>
    List<SecurityUserDto> GetUsersByGroupIdz(int locationCode, List<int> groupIdz);
    #region User Template
    List<SecurityUserTemplateDto> SecurityUserTemplatePrivilege_Read(SecurityUserTemplatePrivilegeSearchDto searchDto);
    List<SecurityUserTemplateDto> GetSecurityUserListByTemplateCode(int transactionTemplateCode, int emailTemplateTypeCode);
    int SaveUserTemplatePrivilege(List<SecurityUserTemplateDto> userTransactionTemplateLst);
    #endregion
}
