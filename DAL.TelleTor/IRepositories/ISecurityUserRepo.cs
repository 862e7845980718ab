/*
 * Extends the generic read repository with lookups of security users by id, by a list of ids, and
 * by employee code.
 */
using DAL.TelleTor.Entities;

namespace DAL.TelleTor.IRepositories
{
    public interface ISecurityUserRepo : IGenericReadRepository<SecurityUser>
    {
        SecurityUser GetSecurityUser(int userId);
        List<SecurityUser> GetSecurityUserByIdz(List<int> listUserId);
        int GetSecurityUserCodeByEmp(int? employeeCode);
    }
}
