/*
 * Reads, searches and writes authority delegation records through the unit of work. Each record
 * links an authority to a delegator authority for a FromDate–ToDate period. Both list queries keep
 * only active rows and project straight into DTOs, taking Arabic or English names from the current
 * application language. Writes pass LogData to the unit of work, change the entity, and return the
 * result of Commit. Save rejects any period that overlaps another active delegation of the same
 * authority, and Delete only marks the row as deleted.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using Models.TelleTor.Resource;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class AuthorityDelegationAppService : IAuthorityDelegationAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        public LogData LogData { get; set; }
        public AuthorityDelegationAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        /// <summary>
        /// Returns every active delegation without paging. Each of the three name fields takes
        /// Arabic_Name when the current language is Arabic and Name otherwise.
        /// </summary>
        public List<AuthorityDelegationDto> GetAll()
        {
            return _unitOfWork.Repository<AcAuthorityDelegation>().GetAllQueryable().Where(p => p.RowStatusCode == (byte)DAL.TelleTor.Entities.RowStatusCode.Active)
                 .Select(p => new AuthorityDelegationDto()
                 {
                     DelegationCode = p.DelegationCode,
                     AuthorityCode = p.AuthorityCode,
                     AuthorityName = (int)AppConfiguration.CurrentLanguage == (int)LanguageCode.Arabic ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                     DelegatedAuthorityName = (int)AppConfiguration.CurrentLanguage == (int)LanguageCode.Arabic ? p.DelegatorAuthorityCodeNavigation.Arabic_Name : p.DelegatorAuthorityCodeNavigation.Name,
                     FromDate = p.FromDate,
                     ToDate = p.ToDate,
                     CreatorName = (int)AppConfiguration.CurrentLanguage == (int)LanguageCode.Arabic ? p.CreatedByNavigation.Arabic_Name : p.CreatedByNavigation.Name,
                     CreationDate = p.CreationDate
                 }).ToList();
        }
        /// <summary>
        /// Builds one query from the search fields and pages it with search.PagingRequest. The code
        /// list is skipped when it is null or empty, and the date filters are skipped when their
        /// value is null.
        /// </summary>
        public PagingResult<AuthorityDelegationDto> GetAllSearch(AuthorityDelegationSearchDto search)
        {
            var query = _unitOfWork.Repository<AcAuthorityDelegation>().GetAllQueryable();

            // A listed code matches on either side of the delegation, as the authority or as the
            // delegator.
            if (search.AuthoritiesIdzList is { Count: > 0 })
            {
                query = query.Where(p => search.AuthoritiesIdzList.Contains(p.AuthorityCode) || search.AuthoritiesIdzList.Contains(p.DelegatorAuthorityCode));
            }

            return query.Where(p => p.RowStatusCode == (byte)DAL.TelleTor.Entities.RowStatusCode.Active)
                 .WhereIf(search.SrcAuthority.HasValue, p => p.AuthorityCode == search.SrcAuthority)
                 .WhereIf(search.SrcDelegatorAuthority.HasValue, p => p.DelegatorAuthorityCode == search.SrcDelegatorAuthority)
                 .Where(p => search.SrcFromDate == null || p.FromDate >= search.SrcFromDate)
                 .Where(p => search.SrcToDate == null || p.ToDate <= search.SrcToDate)
                 .Select(p => new AuthorityDelegationDto()
                 {
                     DelegationCode = p.DelegationCode,
                     AuthorityCode = p.AuthorityCode,
                     AuthorityName = (int)AppConfiguration.CurrentLanguage == (int)LanguageCode.Arabic ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                     DelegatedAuthorityName = (int)AppConfiguration.CurrentLanguage == (int)LanguageCode.Arabic ? p.DelegatorAuthorityCodeNavigation.Arabic_Name : p.DelegatorAuthorityCodeNavigation.Name,
                     FromDate = p.FromDate,
                     ToDate = p.ToDate,
                     CreatorName = (int)AppConfiguration.CurrentLanguage == (int)LanguageCode.Arabic ? p.CreatedByNavigation.Arabic_Name : p.CreatedByNavigation.Name,
                     CreationDate = p.CreationDate
                 }).ToPagingResult(search.PagingRequest);
        }

        public AuthorityDelegationDto GetById(int id)
        {
            var authorityDelegationModel = _unitOfWork.Repository<AcAuthorityDelegation>().GetById(id);
            var authorityDelegationDto = _mapper.Map<AcAuthorityDelegation, AuthorityDelegationDto>(authorityDelegationModel);
            return authorityDelegationDto;
        }
        /// <summary>
        /// This is a soft delete: the row stays with RowStatusCode set to Deleted, which hides it
        /// from the queries and the overlap check here. The caller supplies the user and both the
        /// Gregorian and Hijri modification dates.
        /// </summary>
        public int Delete(int id, int userCode, DateTime modificationDate, string modificationDateHijri)
        {
            _unitOfWork.LogData = LogData;
            // Single throws when no delegation has this code, so a missing id ends in an exception
            // rather than a zero result.
            var model = _unitOfWork.Repository<AcAuthorityDelegation>().GetAllQueryable().Single(a => a.DelegationCode == id);
            model.RowStatusCode = (byte)DAL.TelleTor.Entities.RowStatusCode.Deleted;
            model.ModifiedBy = userCode;
            model.ModificationDate = modificationDate;
            model.ModificationDateHijri = modificationDateHijri;

            _unitOfWork.Repository<AcAuthorityDelegation>().Edit(id,model);
            return _unitOfWork.Commit();
        }

        /// <summary>
        /// Inserts when id is 0 and otherwise overwrites the row with that id. The overlap check
        /// runs before either path, so a clash throws before anything is added or committed.
        /// </summary>
        public int Save(AuthorityDelegationDto model, int id = 0)
        {
            _unitOfWork.LogData = LogData;

            var authorityDelegationModel = _mapper.Map<AcAuthorityDelegation>(model);
            ValidateAuthorityDelegation(model);

            if (id == 0)
            {
                // The new row's key lands on authorityDelegationModel and is copied back below.
                authorityDelegationModel = _mapper.Map<AuthorityDelegationDto, AcAuthorityDelegation>(model);
                _unitOfWork.Repository<AcAuthorityDelegation>().Add(authorityDelegationModel);

            }
            else
            {
                authorityDelegationModel.DelegationCode = id;
                _unitOfWork.Repository<AcAuthorityDelegation>().Edit(id, authorityDelegationModel);
            }

            int res = _unitOfWork.Commit();
            // For an update this copies back the id. For an insert it copies the generated key.
            model.DelegationCode = authorityDelegationModel.DelegationCode;
            return res;
        }
        /// <summary>
        /// Throws a CustomException when another active delegation of the same authority shares any
        /// part of the period. The row whose code equals model.DelegationCode is excluded, so on an
        /// edit the DTO must carry its own code or the row is compared with itself.
        /// </summary>
        private void ValidateAuthorityDelegation(AuthorityDelegationDto model)
        {
            var existAuthorityDelegation = _unitOfWork.Repository<AcAuthorityDelegation>()
                .GetAllQueryable()
                .Where(p => p.DelegationCode != model.DelegationCode).Where(p => p.AuthorityCode == model.AuthorityCode)
                .Where(p => p.RowStatusCode == (byte)DAL.TelleTor.Entities.RowStatusCode.Active)
                .Where(p => p.FromDate == model.FromDate
                            || p.ToDate == model.FromDate
                            || p.ToDate == model.ToDate
                            || p.FromDate == model.ToDate
                            || p.FromDate < model.FromDate
                                && p.ToDate > model.FromDate
                            || p.FromDate < model.ToDate
                                && p.ToDate > model.ToDate
                            || p.FromDate >= model.FromDate
                                && p.FromDate <= model.ToDate
                            || p.ToDate >= model.FromDate
                                && p.ToDate <= model.ToDate).Any();

            if (existAuthorityDelegation)
            {
                throw new CustomException(AdminCommRes.MsgAuthorityDelegationExist);
            }
        }
    }
}
