/*
 * Manages authority records through a unit of work: paged, filtered and lookup reads, plus saves
 * and removals. Save maps the incoming DTO to an entity and runs CheckExistProps to reject
 * duplicates. It then adds or edits the entity, commits, and writes the resulting code back into
 * the DTO. Remove refuses when any transaction-authority row references the code.
 * GetUserAuthorities merges a user's own authorities at a location with those delegated to them
 * today. Save and Remove copy LogData onto the unit of work before committing.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData;

public class AuthorityAppService : IAuthorityAppService, ILogData
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly IMapper _mapper;
    /// <summary>
    /// Assigned from outside this class; it is read only by Save and Remove, which hand it to the
    /// unit of work.
    /// </summary>
    public LogData LogData { get; set; }

    public AuthorityAppService(
        IUnitOfWork unitOfWork,
        IMapper mapper)
    {
        _unitOfWork = unitOfWork;
        _mapper = mapper;
    }

    public PagingResult<AuthorityDto> GetAuthoritySearch(byte? locationCode, PagingRequest pagingRequest)
    {
        // Filtering happens before paging, so page counts reflect only the matching location; the
        // whole paging result, metadata included, is then mapped to DTOs.
        PagingResult<AC_Authority> authority = _unitOfWork.Repository<AC_Authority>()
            .GetAllQueryable().Where(p => p.LocationCode == locationCode).ToPagingResult(pagingRequest);

        return _mapper.Map<PagingResult<AC_Authority>, PagingResult<AuthorityDto>>(authority);
    }

    public IReadOnlyList<AuthorityDto> GetAll()
    {
        IReadOnlyList<AC_Authority>? authorities = _unitOfWork.Repository<AC_Authority>().GetAll();
        return _mapper.Map<IReadOnlyList<AuthorityDto>>(authorities);
    }

    public AuthorityDto GetById(int id)
    {
        AC_Authority? authority = _unitOfWork.Repository<AC_Authority>().GetById(id);
        return _mapper.Map<AuthorityDto>(authority);
    }

    /// <summary>
    /// An id of 0 means insert; any other id edits that record. Returns the value from Commit.
    /// </summary>
    public int Save(AuthorityDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;

        
        AC_Authority aC_Authority = _mapper.Map<AC_Authority>(model);
        if (id == 0)
        {
            // Passing 0 as the excluded code makes every stored row count as a possible duplicate.
            string checkResult = CheckExistProps(0, aC_Authority);

            // CheckExistProps returns the literal string "false" when nothing clashes, otherwise
            // the resource message naming the first clash, which becomes the exception text.
            if (checkResult != "false")
            {
                throw new CustomException(checkResult);
            }

            _unitOfWork.Repository<AC_Authority>().Add(aC_Authority);
        }
        else
        {
            
            // The route id overrides any code mapped from the DTO, so the duplicate checks skip
            // this record itself and the edit targets it.
            aC_Authority.AuthorityCode = id;
            string checkResult = CheckExistProps(id, aC_Authority);

            if (checkResult != "false")
            {
                throw new CustomException(checkResult);
            }

            _unitOfWork.Repository<AC_Authority>().Edit(id, aC_Authority);
        }

        int response = _unitOfWork.Commit();

        // Copied after Commit so the caller's DTO carries whatever code the entity holds once
        // saved.
        model.AuthorityCode = aC_Authority.AuthorityCode;


        return response;
    }

    public int Remove(int id)
    {
        _unitOfWork.LogData = LogData;

        // Check Authority if it relates to another function throw Exception
        AC_Authority? editedModel = _unitOfWork.Repository<AC_Authority>().GetById(id);

        // Any transaction-authority row pointing at this code blocks deletion; the count is
        // checked before anything is removed.
        var relatedAuthorityTransaction =
            _unitOfWork.Repository<AcTransactionAuthority>().GetAllQueryable().Where(t => t.AuthorityCode == id)
                .Count();

        if (relatedAuthorityTransaction > 0)
            throw new CustomException(AdminCommRes.MsgAuthorityRelatedToAuthorityTransaction);

        _unitOfWork.Repository<AC_Authority>().Remove(editedModel);

        return _unitOfWork.Commit();
    }

    public List<LookupDto> GetAuthorityKind()
    {
        return Helper.LookupResources.GetAuthorityKinds();
    }

    /// <summary>
    /// Excluding authorityCode lets an edited record keep its own serial: editing code 5 with
    /// serial "A1", where only code 5 has "A1", returns false. The three checks below work the same
    /// way on their own columns.
    /// </summary>
    public bool IsAuthoritySerialExist(int? authorityCode, string authoritySerial)
    {
        return _unitOfWork.Repository<AC_Authority>()
            .GetAllQueryable().Any(p => p.AuthorityCode != authorityCode && p.AuthoritySerial == authoritySerial);
    }

    public bool IsExternalAuthoritySerialExist(int? authorityCode, string externalAuthoritySerial)
    {
        return _unitOfWork.Repository<AC_Authority>()
            .GetAllQueryable().Any(p => p.AuthorityCode != authorityCode && p.ExternalAuthoritySerial == externalAuthoritySerial);
    }

    public bool IsEnglishNameAvailableExist(int? authorityCode, string enName)
    {
        return _unitOfWork.Repository<AC_Authority>()
            .GetAllQueryable().Any(p => p.AuthorityCode != authorityCode && p.Name == enName);
    }

    public bool IsArabicNameAvailableExist(int? authorityCode, string arabicName)
    {
        return _unitOfWork.Repository<AC_Authority>()
            .GetAllQueryable().Any(p => p.AuthorityCode != authorityCode && p.Arabic_Name == arabicName);
    }

    /// <summary>
    /// Only active authorities. Display names get the serial as a prefix, so serial "10" with name
    /// "Finance" becomes "10-Finance".
    /// </summary>
    public List<AuthorityDto> GetAuthoritiesByLocation(byte locationCode)
    {
        return _unitOfWork.Repository<AC_Authority>()
               .GetAllQueryable().Where(p => p.LocationCode == locationCode && p.IsActive == true).Select(s => new AuthorityDto()
               {
                   AuthorityCode = s.AuthorityCode,
                   AuthoritySerial = s.AuthoritySerial,
                   Name = s.AuthoritySerial + "-" + s.Name,
                   Arabic_Name = s.AuthoritySerial + "-" + s.Arabic_Name,
                   ExternalAuthoritySerial = s.ExternalAuthoritySerial,
                   LocationCode = s.LocationCode
               }).ToList();
    }

    /// <summary>
    /// Unlike the method above, names stay unprefixed, the kind must be OtherEntities, and
    /// LocationCode is not copied into the DTO.
    /// </summary>
    public List<AuthorityDto> GetAuthoritiesByLocationOther(byte? locationCode)
    {
        return _unitOfWork.Repository<AC_Authority>()
               .GetAllQueryable().Where(p => p.LocationCode == locationCode && p.IsActive == true && p.AuthorityKind == AuthorityKinds.OtherEntities).Select(s => new AuthorityDto()
               {
                   AuthorityCode = s.AuthorityCode,
                   AuthoritySerial = s.AuthoritySerial,
                   Name = s.Name,
                   Arabic_Name = s.Arabic_Name,
                   ExternalAuthoritySerial = s.ExternalAuthoritySerial
               }).ToList();
    }

    /// <summary>
    /// Returns the code of the first active authority matching both location and kind. The result
    /// is 0 when none match, because FirstOrDefault on int gives its default. Any query exception
    /// is rethrown as NotExistdata.
    /// </summary>
    public int GetAuthorityByLocationAndKind(byte locationCode, int authorityKind)
    {
        try
        {
            return _unitOfWork.Repository<AC_Authority>()
               .GetAllQueryable().Where(p => p.LocationCode == locationCode && p.AuthorityKind == authorityKind && p.IsActive == true).Select(s => s.AuthorityCode).FirstOrDefault();
        }
        catch (Exception)
        {
            throw new CustomException(AdminCommRes.NotExistdata);
        }
    }

    public List<AuthorityDto> GetUserAuthorities(int userCode, byte locationCode)
    {
        // Direct assignments only. The authority must be active and at the given location, and the
        // link row must not be deleted; IsDeleted != true also keeps rows where it is null.
        var authorities = _unitOfWork.Repository<SecurityUserAuthority>()
            .GetAllQueryable()
            .Where(p => p.AuthorityCodeNavigation.IsActive == true)
            .Where(p => p.SecurityUserCode == userCode)
            .Where(p => p.AuthorityCodeNavigation.LocationCode == locationCode)
            .Where(p => p.IsDeleted != true)
            .Select(s => new AuthorityDto
            {
                AuthorityCode = s.AuthorityCode,
                Name = s.AuthorityCodeNavigation.Name,
                Arabic_Name = s.AuthorityCodeNavigation.Arabic_Name,
                AuthoritySerial = s.AuthorityCodeNavigation.AuthoritySerial,
                ExternalAuthoritySerial = s.AuthorityCodeNavigation.ExternalAuthoritySerial
            }).ToList();
        List<int?> authorityCodeLst = authorities.Select(p => p.AuthorityCode).ToList();
        var date = DateTime.Today;
        // Posted delegations are loaded into memory, then kept when the delegator is one of the
        // user's authorities and the delegate is not already held. Today must fall within
        // FromDate..ToDate, compared by date only. Example: a delegation from 3 to 8 spanning days
        // 1–10, with the user holding 3 but not 8, adds 8 on day 5.
        var delegateAuthority = _unitOfWork.Repository<AcAuthorityDelegation>().GetAllQueryable().Where(p => p.RowStatusCode == (int)SharedKernel.Enums.RowStatus.Posting).ToList().Where(p => authorityCodeLst.Contains(p.DelegatorAuthorityCode) && !authorityCodeLst.Contains(p.AuthorityCode))
            .Where(p => p.FromDate.Date <= date.Date && p.ToDate.Date >= date.Date).Select(p => p.AuthorityCode).ToList();
        if (delegateAuthority.Count > 0)
        {
            // All authorities are loaded and filtered in memory. Each delegated code appears once
            // even if several delegations point to it. No active or location filter is applied
            // here, and these entries are marked IsDelegate.
            var delegateAuthoritylist = _unitOfWork.Repository<AC_Authority>().GetAllQueryable().ToList().Where(p => delegateAuthority.Contains(p.AuthorityCode)).Select(s => new AuthorityDto()
            {
                AuthorityCode = s.AuthorityCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
                AuthoritySerial = s.AuthoritySerial,
                ExternalAuthoritySerial = s.ExternalAuthoritySerial,
                IsDelegate = true
            }).ToList();

            authorities.AddRange(delegateAuthoritylist);
        }
        return authorities;
    }

    /// <summary>
    /// Loads every authority, then keeps the active ones whose code is in the list; AuthorityKind
    /// is included in the result.
    /// </summary>
    public List<AuthorityDto> GetAuthoritiesByIdz(List<int> srchAuthorities)
    {
        return _unitOfWork.Repository<AC_Authority>()
               .GetAllQueryable().ToList().Where(p => srchAuthorities.Contains(p.AuthorityCode) && p.IsActive == true)
               .Select(s => new AuthorityDto()
               {
                   AuthorityCode = s.AuthorityCode,
                   AuthoritySerial = s.AuthoritySerial,
                   Name = s.Name,
                   Arabic_Name = s.Arabic_Name,
                   ExternalAuthoritySerial = s.ExternalAuthoritySerial,
                   AuthorityKind = s.AuthorityKind
               }).ToList();
    }

    public List<AuthorityDto> GetAuthoritiesUserLocations(List<int> srchUserLocations)
    {
        // Same in-memory pattern, matching on location code instead of authority code.
        return _unitOfWork.Repository<AC_Authority>()
               .GetAllQueryable().ToList().Where(p => srchUserLocations.Contains(p.LocationCode) && p.IsActive == true)
               .Select(s => new AuthorityDto()
               {
                   AuthorityCode = s.AuthorityCode,
                   AuthoritySerial = s.AuthoritySerial,
                   Name = s.Name,
                   Arabic_Name = s.Arabic_Name,
                   ExternalAuthoritySerial = s.ExternalAuthoritySerial
               }).ToList();
    }

    #region Private 

    /// <summary>
    /// Checks run in a fixed order: Arabic name, English name, serial, then external serial. Only
    /// the first clash's message is returned. The external serial is checked only when it is
    /// non-null.
    /// </summary>
    public string CheckExistProps(int id, AC_Authority aC_Authority)
    {
        if (IsArabicNameAvailableExist(id, aC_Authority.Arabic_Name))
        {
            return AdminCommRes.ArabicNameExist;
        }

        if (IsEnglishNameAvailableExist(id, aC_Authority.Name))
        {
            return AdminCommRes.EnglishNameExist;
        }

        if (IsAuthoritySerialExist(id, aC_Authority.AuthoritySerial))
        {
            return AdminCommRes.AuthoritySerialExist;
        }

        if (aC_Authority.ExternalAuthoritySerial != null && IsExternalAuthoritySerialExist(id, aC_Authority.ExternalAuthoritySerial))
        {
            return AdminCommRes.ExternalAuthoritySerialExist;
        }


        return "false";
    }

    #endregion
}
