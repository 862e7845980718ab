/*
 * Defines the authority service contract: listing and search by optional location, save and
 * remove, existence checks on serials and names, and lookups by location, user, kind and id lists.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IAuthorityAppService : ILogData
{
    IReadOnlyList<AuthorityDto> GetAll();

    PagingResult<AuthorityDto> GetAuthoritySearch(byte? locationCode, PagingRequest pagingRequest);

    AuthorityDto GetById(int id);

    int Save(AuthorityDto model, int id = 0);

    int Remove(int id);
    List<Models.TelleTor.LookupDto> GetAuthorityKind();

    /// <summary>
    /// Each Is...Exist check pairs a nullable authority code with the value being tested and
    /// answers with a bool.
    /// </summary>
    bool IsAuthoritySerialExist(int? authorityCode, string authoritySerial);
    bool IsExternalAuthoritySerialExist(int? authorityCode, string externalAuthoritySerial);
    bool IsEnglishNameAvailableExist(int? authorityCode, string enName);

    bool IsArabicNameAvailableExist(int? authorityCode, string arabicName);

    List<AuthorityDto> GetAuthoritiesByLocation(byte locationCode);
    
    List<AuthorityDto> GetAuthoritiesByLocationOther(byte? locationCode);

    /// <summary>
    /// Returns a single int for a location and kind pair rather than a DTO.
    /// </summary>
    int GetAuthorityByLocationAndKind(byte locationCode, int authorityKind);
    List<AuthorityDto> GetUserAuthorities(int userCode, byte locationCode);
    List<AuthorityDto> GetAuthoritiesByIdz(List<int> srchAuthorities);
    List<AuthorityDto> GetAuthoritiesUserLocations(List<int> srchUserLocations);
    /// <summary>
    /// Takes the data layer entity AC_Authority rather than a DTO, together with an id, and returns
    /// a string.
    /// </summary>
    string CheckExistProps(int id, DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority aC_Authority);

}
