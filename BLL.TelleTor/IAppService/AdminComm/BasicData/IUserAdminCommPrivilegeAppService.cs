/*
 * Defines the contract for reading and saving per-user admin communication privileges: user
 * levels, transaction types and export authorities by group and optional user, a bulk save for a
 * list of users, and user id lookups.
 */
using Models.TelleTor;
using Models.TelleTor.AdminComm.BasicData;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IUserAdminCommPrivilegeAppService : ILogData
{
    List<SecurityUserLevelDto> GetUserTypeLevel(int groupId, int? userId);

    List<SecurityUserTransTypeDto> GetUserTransType(int groupId, int? userId);
    
    List<SecurityUserExportAuthorityDto> GetUserExportAuthority(int groupId, int? userId,int? locationCode);

    int SaveUserAdminCommPrivilege(List<int> lstUsers, UserAdminCommPrivilegeSearchDto searchDto);

    List<int> GetUsers(int groupCode, int? userId, int locationCode);

    List<int> GetUsersByGroup(int locationCode, int groupCode);

}
