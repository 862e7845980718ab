/*
 * Defines the authority delegation service contract; Delete takes the acting user code and both
 * Gregorian and Hijri modification dates along with the id.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IAuthorityDelegationAppService : ILogData
{
    PagingResult<AuthorityDelegationDto> GetAllSearch(AuthorityDelegationSearchDto search);
    AuthorityDelegationDto GetById(int id);
    int Delete(int id, int userCode, DateTime modificationDate, string modificationDateHijri);
    int Save(AuthorityDelegationDto model, int id = 0);
}
