/*
 * Manages which security users are assigned to which authorities. It lists assignments, searches
 * them with paging, reads one, saves one and marks one deleted, and it also looks up users by
 * authority or location. All reads and writes go through the repositories of the injected unit of
 * work. Save and Remove stage their changes there and write them with one Commit at the end, so
 * cleared defaults and history rows are saved in the same commit as the main change. Save uses the
 * helper queries to allow one assignment per user, authority and location, and to keep a default
 * assignment for each user and location. Display names follow the current language setting.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.Global.Entities;
using DALTATO.Exceptions;
using DALTATO.ExtensionMethods.Paging;
using System.Linq.Expressions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class UserAuthoritiesAppService
        : IUserAuthoritiesAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;


        public UserAuthoritiesAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        /// <summary>
        /// Handed to the unit of work at the start of Save and Remove, before any change is staged.
        /// </summary>
        public LogData LogData { get; set; }
        public IReadOnlyList<SecurityUserAuthorityDto> GetAll()
        {
            // Returns every assignment row, with names chosen by language: Arabic_Name when the
            // current language is Arabic, Name otherwise. The projection runs inside the query, so
            // only the selected columns are read.
            return _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Include(p => p.SecurityUserCodeNavigation)
                .Select(p => new SecurityUserAuthorityDto
                {
                    SecurityUserAuthorityCode = p.SecurityUserAuthorityCode,
                    SecurityUserCode = p.SecurityUserCodeNavigation.SecurityUserCode,
                    AuthorityCode = p.AuthorityCodeNavigation.AuthorityCode,
                    LocationCode = p.AuthorityCodeNavigation.LocationCode,
                    IsDefault = p.IsDefault,
                    AuthorityName = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic
                    ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                    UserFullName = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic
                    ? p.SecurityUserCodeNavigation.Arabic_Name : p.SecurityUserCodeNavigation.Name,
                    UserName = p.SecurityUserCodeNavigation.UserName,
                    AuthoritySerial = p.AuthorityCodeNavigation.AuthoritySerial,
                    NotificationSent = p.NotificationSent,
                    StartDate = p.StartDate,
                    EndDate = p.EndDate
                })
                .ToList();
        }

        public PagingResult<SecurityUserAuthorityDto> GetAllSearch(UserAuthoritiesSearchDto searchModel)
        {
            // Each criterion is skipped when it is null, so an empty search model returns all
            // undeleted rows, paged by PagingRequest. The two dates bound both ends of the
            // assignment. Example: with SrcFromDate 1 March and SrcToDate 31 March, a row from 5
            // March to 20 March matches, and a row ending 2 April does not.
            var query = _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Include(p => p.SecurityUserCodeNavigation)
                .Where(p => searchModel.SrcUserCode == null || p.SecurityUserCodeNavigation.SecurityUserCode == searchModel.SrcUserCode)
                .Where(p => searchModel.SrcLocationCode == null || p.AuthorityCodeNavigation.LocationCode == searchModel.SrcLocationCode)
                .Where(p => searchModel.SrcAuthorityCode == null || p.AuthorityCodeNavigation.AuthorityCode == searchModel.SrcAuthorityCode)
                .Where(p => searchModel.SrcFromDate == null || p.StartDate >= searchModel.SrcFromDate)
                .Where(p => searchModel.SrcToDate == null || p.EndDate <= searchModel.SrcToDate)
                .Where(p => !p.IsDeleted)
                .Select(p => new SecurityUserAuthorityDto
                {
                    SecurityUserAuthorityCode = p.SecurityUserAuthorityCode,
                    SecurityUserCode = p.SecurityUserCodeNavigation.SecurityUserCode,
                    AuthorityCode = p.AuthorityCodeNavigation.AuthorityCode,
                    LocationCode = p.AuthorityCodeNavigation.LocationCode,
                    IsDefault = p.IsDefault,
                    AuthorityName = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic
                    ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                    UserFullName = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic
                    ? p.SecurityUserCodeNavigation.Arabic_Name : p.SecurityUserCodeNavigation.Name,
                    UserName = p.SecurityUserCodeNavigation.UserName,
                    AuthoritySerial = p.AuthorityCodeNavigation.AuthoritySerial,
                    NotificationSent = p.NotificationSent,
                    StartDate = p.StartDate,
                    EndDate = p.EndDate
                })
                .ToPagingResult(searchModel.PagingRequest);

            return query;
        }

        public SecurityUserAuthorityDto GetById(int id)
        {
            // Single throws when no row has this code, so callers must pass an existing key. Save
            // calls this to capture the stored values before its edit replaces them.
            return _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Where(p => p.SecurityUserAuthorityCode == id)
                .Select(p => new SecurityUserAuthorityDto
                {
                    LocationCode = p.AuthorityCodeNavigation.LocationCode,
                    AuthorityCode = p.AuthorityCode,
                    SecurityUserCode = p.SecurityUserCode,
                    SecurityUserAuthorityCode = p.SecurityUserAuthorityCode,
                    IsDefault = p.IsDefault,
                    StartDate = p.StartDate,
                    EndDate = p.EndDate,
                    AuthorityName = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic
                    ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                    NotificationSent = p.NotificationSent
                })
                .Single();
        }

        public int Save(SecurityUserAuthorityDto model, int actionBy, int id = 0)
        {
            _unitOfWork.LogData = LogData;

            var entity = _mapper.Map<SecurityUserAuthority>(model);

            int locationCode = GetCurrentUserLocationCode(actionBy);// Get current user Location Code

            // Refuses a second assignment of the same user to the same authority at the same
            // location. On edit, the row being saved is excluded by its code.
            var IsValid = ValidateUserAuthorityModel(model, id);
            if (!IsValid)
            {
                throw new CustomException(AdminCommRes.MsgCannotAssignUserToMultiAuthorityinLocation);
            }

            // Saving a default first clears the default flag on the user's other undeleted
            // assignments at this location, so this one is the user's only default there after the
            // commit.
            if (model.IsDefault == true)
            {
                var authorityCreateByUserDefaultLocation = _unitOfWork.Repository<SecurityUserAuthority>()
                    .GetAllQueryable()
                    .Include(p => p.AuthorityCodeNavigation)
                    .Where(p => !p.IsDeleted)
                    .Where(p => p.SecurityUserCode == model.SecurityUserCode && p.IsDefault == true
                    && p.AuthorityCodeNavigation.LocationCode == model.LocationCode).ToList();

                if (authorityCreateByUserDefaultLocation.Any())
                {
                    foreach (var item in authorityCreateByUserDefaultLocation)
                    {
                        item.IsDefault = false;
                        _unitOfWork.Repository<SecurityUserAuthority>().Edit(item.SecurityUserAuthorityCode, item);
                    }
                }
            }

            if (id == 0)
            {
                // On create, a non-default assignment is refused unless the user already has a
                // default at the assignment's location, so a user never starts out with no
                // default there.
                bool checkAuthorityHaveDefault = GetCheckAuthorityHaveDefault(model.SecurityUserCode, model.LocationCode);

                if (model.IsDefault == false && checkAuthorityHaveDefault == false)
                    throw new CustomException(AdminCommRes.MsgAssignUserShouldHaveDefaultAuthority);

                _unitOfWork.Repository<SecurityUserAuthority>().Add(entity);
            }
            else
            {
                // The row itself is excluded from this check, so turning the user's only default
                // at a location into a non-default is refused.
                bool checkAuthorityHaveDefaultForEdit = GetCheckAuthorityHaveDefaultForEdit(model.SecurityUserCode, model.LocationCode, id);

                if (model.IsDefault == false && checkAuthorityHaveDefaultForEdit == false)
                    throw new CustomException(AdminCommRes.MsgAssignUserShouldHaveDefaultAuthority);

                // When the new dates cover today, the expiry notice flag is reset, so
                // GetUserAuthorityExpired picks the row up again once its end date passes.
                // Example: a start of yesterday and an end of next month clears the flag, while an
                // end date of last week keeps the mapped value.
                if (!checkIsExpiredAuthority(model))
                    entity.NotificationSent = false;


                entity.SecurityUserAuthorityCode = id;
                // Read before Edit is staged, so it holds the stored values that become the
                // history row.
                var oldvalue = GetById(id);

                int authorityCount = GetAuthorityCount(oldvalue.SecurityUserCode, locationCode);
                // Blocks handing a default row to another user while its old owner has more than
                // one assignment at the acting user's location. Example: the old owner has two
                // assignments there, this one is the default, and the edit names a new user. The
                // count is 2, which is greater than 1, so it throws.
                if (oldvalue.SecurityUserCode != model.SecurityUserCode && oldvalue.IsDefault == true
                    && authorityCount > 1)
                {
                    throw new CustomException(AdminCommRes.MsgAssignToOldUserDefaultAuthority);
                }

                _unitOfWork.Repository<SecurityUserAuthority>().Edit(id, entity);

                // The history row is staged in the same unit of work and written by the same
                // commit as the edit.
                AddSecurityUserAuthorityHistory(oldvalue, DateTime.UtcNow, actionBy);
            }
            // One commit writes the cleared defaults, the added or edited row and any history row
            // together. Its result is returned to the caller.
            int result = _unitOfWork.Commit();

            // Copied into the model after the commit so the caller's model carries the entity's
            // key.
            model.SecurityUserAuthorityCode = entity.SecurityUserAuthorityCode;

            return result;
        }

        public int Remove(int id)
        {
            _unitOfWork.LogData = LogData;
            var entity = _unitOfWork.Repository<SecurityUserAuthority>().GetById(id);

            // Removal is refused, in this order: while non-cancelled transactions or replies
            // created by this user under this authority exist, then while decisions by the user
            // under it exist, then while the assignment is the default. Only after all three
            // checks is it flagged deleted.
            var isRelatedToTransactions = _unitOfWork.Repository<AcTransaction>().GetAllQueryable()
                .Where(p => p.TransactionStatusCode != (int)Constants.TransactionStatus.CancelledUser)
                .Where(p => p.AuthorityCode == entity.AuthorityCode
                && p.CreatedBy == entity.SecurityUserCode)
                .Any();

            var isRelatedToTransactionReplies = _unitOfWork.Repository<AcTransactionReply>().GetAllQueryable()
                .Include(p => p.TransactionCodeNavigation)
                .Where(p => p.TransactionCodeNavigation.TransactionStatusCode != (int)Constants.TransactionStatus.CancelledUser)
                .Where(p => p.AuthorityCode == entity.AuthorityCode
                && p.CreatedBy == entity.SecurityUserCode)
                .Any();

            if (isRelatedToTransactions || isRelatedToTransactionReplies)
            {
                throw new CustomException(AdminCommRes.MsgCannotDeleteAuthorityRelatedToTransactions);
            }

            var isRelatedToDecisions = _unitOfWork.Repository<AcDecision>().GetAllQueryable()
                .Where(p => p.AuthorityCode == entity.AuthorityCode
                && p.CreatedBy == entity.SecurityUserCode)
                .Any();

            if (isRelatedToDecisions)
            {
                throw new CustomException(AdminCommRes.MsgCannotDeleteAuthorityRelatedToDecisions);
            }

            if (entity.IsDefault == true)
            {
                throw new CustomException(AdminCommRes.MsgCannotDeleteDefaultAuthority);
            }

            // Marked deleted rather than removed: its history rows keep pointing at it, and every
            // reader leaves deleted rows out.
            entity.IsDeleted = true;
            entity.DeletedBy = ConnectionManager.ActionBy;
            entity.DeletedDate = DateTime.Now;

            return _unitOfWork.Commit();
        }

        public void AddSecurityUserAuthorityHistory(SecurityUserAuthorityDto oldModel, DateTime creationDate, int createdBy)
        {
            // Records the assignment as it was before an edit, stamped with who made the change
            // and when. A null assignment code is stored as 0 through GetValueOrDefault.
            var authorityUserHistory = new SecurityUserAuthorityHistory
            {
                SecurityUserAuthorityCode = oldModel.SecurityUserAuthorityCode.GetValueOrDefault(),
                SecurityUserCode = oldModel.SecurityUserCode,
                AuthorityCode = oldModel.AuthorityCode,
                IsDefault = oldModel.IsDefault,
                StartDate = oldModel.StartDate,
                EndDate = oldModel.EndDate,
                CreatedBy = createdBy,
                CreationDate = creationDate
            };

            _unitOfWork.Repository<SecurityUserAuthorityHistory>().Add(authorityUserHistory);
        }

        public int GetAuthorityCount(int securityUserCode, int locationCode)
        {
            // Counts the user's undeleted assignments whose authority sits at the location. Save
            // compares this count with 1.
            return _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Where(p => !p.IsDeleted)
                .Where(p => p.SecurityUserCode == securityUserCode &&
                p.AuthorityCodeNavigation.LocationCode == locationCode).Count();
        }

        public int GetCurrentUserLocationCode(int actionBy)
        {
            // Links an employee to a security user by matching the employee code, as text, to the
            // user name. Single throws when no employee matches the acting user or more than one
            // does. A null employee location yields 0.
            var locationCode = _unitOfWork.Repository<Employee>().GetAllQueryable().Join(
                _unitOfWork.Repository<SecurityUser>().GetAllQueryable(),
                e => e.EmployeeCode.ToString(), s => s.UserName,
                (e, s) => new { Employee = e, User = s }).Where(x => x.User.SecurityUserCode == actionBy).
                Select(x => x.Employee.LocationCode).Single().GetValueOrDefault();

            return locationCode;
        }

        private bool checkIsExpiredAuthority(SecurityUserAuthorityDto model)
        {
            // Counts as expired unless today falls between the start and end dates, compared by
            // date only. A null date becomes DateTime.MinValue, so a missing end date counts as
            // expired and a missing start date counts as already started.
            var expired = true;
            if ((model.StartDate.GetValueOrDefault().Date <= DateTime.Now.Date)
                && (model.EndDate.GetValueOrDefault().Date >= DateTime.Now.Date))
            {
                expired = false;
            }
            return expired;
        }

        public bool GetCheckAuthorityHaveDefaultForEdit(int securityUserCode, int locationCode, int securityUserAuthorityCode)
        {
            // Tells whether another undeleted default exists for the user at the location,
            // ignoring the row with the given code.
            return _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Where(p => !p.IsDeleted)
                .Where(p => p.SecurityUserCode == securityUserCode && p.AuthorityCodeNavigation.LocationCode == locationCode
                             && p.IsDefault == true && p.SecurityUserAuthorityCode != securityUserAuthorityCode)
                .Any();
        }

        public bool GetCheckAuthorityHaveDefault(int securityUserCode, int locationCode)
        {
            // Tells whether any undeleted default exists for the user at the location. On create,
            // Save uses this to require a default before it accepts a non-default assignment.
            return _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Where(p => !p.IsDeleted)
                .Where(p => p.SecurityUserCode == securityUserCode && p.AuthorityCodeNavigation.LocationCode == locationCode
                 && p.IsDefault == true)
                .Any();
        }
        private bool ValidateUserAuthorityModel(SecurityUserAuthorityDto model, int id)
        {
            // Example: the user already holds authority 7 at location 2 under code 15. Saving
            // authority 7 at location 2 with id 0 returns false. With id 15 it returns true,
            // because the only match is the row itself.
            var result = _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Where(p => !p.IsDeleted)
                .Where(p => p.SecurityUserCode == model.SecurityUserCode)
                .Where(p => p.AuthorityCodeNavigation.LocationCode == model.LocationCode).ToList();

            if (result.Count > 0)
            {
                if (result.Any(p => p.AuthorityCode == model.AuthorityCode && p.SecurityUserAuthorityCode != id))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the list method below, this one does not filter by date range or active user.
        /// </summary>
        /// <summary>
        /// The active, editable users of the location, as AdminCommCommon lists them unfiltered.
        /// </summary>
        public List<SecurityUserDto> GetSecurityUserByLocation(byte locationCode)
        {
            return new AdminCommCommonAppService(_unitOfWork).GetSecurityUserByLocation(locationCode, null);
        }

        /// <summary>
        /// The location's users narrowed to the given user; 0 keeps them all.
        /// </summary>
        public List<SecurityUserDto> GetSecurityUserByLocation(byte locationCode, int securityUserCode)
        {
            // Filters in memory after the full location list is built.
            return GetSecurityUserByLocation(locationCode).Where(p => securityUserCode == 0 || p.SecurityUserCode == securityUserCode).ToList();
        }

        public List<AuthorityDto> GetAuthoritiesUserLocations(List<int> srchUserLocations)
        {
            // Delegates to a new AuthorityAppService that shares this unit of work and mapper.
            return new AuthorityAppService(_unitOfWork, _mapper).GetAuthoritiesUserLocations(srchUserLocations);
        }

        public List<SecurityUserDto> GetAuthorityUsers(int authorityCode)
        {
            // Lists the users of every undeleted assignment to the authority, whatever its dates
            // or the user's active state.
            var listUser = _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Where(p => p.AuthorityCode == authorityCode)
                .Where(p => !p.IsDeleted)
                .Select(p => new SecurityUserDto
                {
                    Name = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic ? p.SecurityUserCodeNavigation.Arabic_Name : p.SecurityUserCodeNavigation.Name,
                    Email = p.SecurityUserCodeNavigation.Email ?? p.SecurityUserCodeNavigation.Email,
                    RecieveEmailNotifications = p.SecurityUserCodeNavigation.RecieveEmailNotifications,
                    SecurityUserCode = p.SecurityUserCodeNavigation.SecurityUserCode
                })
                .ToList();

            return listUser;
        }

        public List<SecurityUserDto> GetAuthoritiesUsers(List<int> ids)
        {
            // Narrower than GetAuthorityUsers: it keeps only undeleted assignments to any of the
            // given authorities that are in force today, and only active users. A missing start or
            // end date leaves that side open. A user assigned to two of the ids appears once per
            // matching assignment.
            var listUser = _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Where(p => !p.IsDeleted)
                .Where(x => ids.Contains(x.AuthorityCode))
                .Where(p => (!p.StartDate.HasValue || p.StartDate.Value <= DateTime.Today)
                && (!p.EndDate.HasValue || p.EndDate.Value >= DateTime.Today))
                .Where(x => x.SecurityUserCodeNavigation.IsActive)
                .Select(p => new SecurityUserDto
                {
                    Name = (int)AppConfiguration.CurrentLanguage == (int)Constants.LanguageType.Arabic ? p.SecurityUserCodeNavigation.Arabic_Name : p.SecurityUserCodeNavigation.Name,
                    Email = p.SecurityUserCodeNavigation.Email ?? p.SecurityUserCodeNavigation.Email,
                    RecieveEmailNotifications = p.SecurityUserCodeNavigation.RecieveEmailNotifications,
                    SecurityUserCode = p.SecurityUserCodeNavigation.SecurityUserCode
                })
                .ToList();

            return listUser;
        }

        public List<SecurityUserAuthorityDto> GetUserAuthorityExpired()
        {
            // Returns assignments whose end date has been reached and whose notice has not yet
            // been sent. A row with no end date never matches, because the comparison with null is
            // false.
            var lstSecurityUserAuthorityModel = _unitOfWork.Repository<SecurityUserAuthority>().GetAllQueryable()
                .Where(p => !p.IsDeleted)
                .Where(x => !x.NotificationSent)
                .Where(x => DateTime.Now >= x.EndDate).Select(p => new SecurityUserAuthorityDto()
                {
                    SecurityUserAuthorityCode = p.SecurityUserAuthorityCode,
                    AuthorityCode = p.AuthorityCode,
                    SecurityUserCode = p.SecurityUserCode,
                    StartDate = p.StartDate,
                    EndDate = p.EndDate,
                    NotificationSent = p.NotificationSent,
                    IsDefault = p.IsDefault
                }).ToList();
            return lstSecurityUserAuthorityModel;
        }
    }
}
