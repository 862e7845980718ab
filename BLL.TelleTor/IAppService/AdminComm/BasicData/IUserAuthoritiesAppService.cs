/*
 * Declares the service contract for security user authority records: listing, paged search, lookup
 * by id, saving and removing, plus queries that return security users or authorities filtered by
 * location, authority or expiry.
 */
using Models.TelleTor;
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

/// <summary>
/// Implementers must also provide every member inherited from ILogData.
/// </summary>
public interface IUserAuthoritiesAppService : ILogData
{
    IReadOnlyList<SecurityUserAuthorityDto> GetAll();

    PagingResult<SecurityUserAuthorityDto> GetAllSearch(UserAuthoritiesSearchDto searchModel);

    SecurityUserAuthorityDto GetById(int id);

    /// <summary>
    /// Omitting id passes 0.
    /// </summary>
    int Save(SecurityUserAuthorityDto model, int actionBy, int id = 0);

    int Remove(int id);

    List<SecurityUserDto> GetSecurityUserByLocation(byte locationCode);

    List<SecurityUserDto> GetSecurityUserByLocation(byte locationCode, int securityUserCode);

    List<SecurityUserAuthorityDto> GetUserAuthorityExpired();
    /// <summary>
    /// Takes a list of ids, whereas GetAuthorityUsers takes one authority code.
    /// </summary>
    List<SecurityUserDto> GetAuthoritiesUsers(List<int> ids);
    List<SecurityUserDto> GetAuthorityUsers(int authorityCode);
    List<AuthorityDto> GetAuthoritiesUserLocations(List<int> srchUserLocations);
}
