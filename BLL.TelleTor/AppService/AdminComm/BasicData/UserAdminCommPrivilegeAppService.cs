/*
 * Builds checkbox-style privilege lists (user types, transaction types and export authorities) for
 * a security group or a single user, and saves one set of privileges for several users at once.
 * Each list method loads a catalogue, loads the codes already assigned to the user when userId is
 * given (otherwise to the group), and marks each catalogue entry IsSelected when its code is among
 * them. GetUsers supplies the user codes that SaveUserAdminCommPrivilege works on: either the
 * single user, or the group's editable, active users at a location. Saving deletes those users'
 * existing rows, adds one row per selected item per user, then commits once.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class UserAdminCommPrivilegeAppService : IUserAdminCommPrivilegeAppService, ILogData
    {
        #region Fields

        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;

        #endregion

        #region Properties

        /// <summary>
        /// Read only in SaveUserAdminCommPrivilege, where it is passed to the unit of work before
        /// any removal or addition.
        /// </summary>
        public DAL.TelleTor.LogData LogData { get; set; }

        #endregion

        #region Ctor

        public UserAdminCommPrivilegeAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        #endregion

        #region Operational Functions

        public List<SecurityUserLevelDto> GetUserTypeLevel(int groupId, int? userId)
        {
            // Only user types with these four codes are offered. Types outside this set never
            // appear in the result, even if a user or group has them assigned.
            int[] userTypeSelect = [1, 2, 16, 17];
            var lstUserTypeLevels = new List<SecurityUserLevelDto>();
            var lstUserType = _unitOfWork.Repository<UserType>()
                .GetAll().Where(p => userTypeSelect.Contains(p.UserTypeCode)).ToList();
            // A non-null userId wins and groupId is ignored. For example, userId 5 reads
            // AcSecurityUserLevel rows for user 5, while userId null with groupId 3 reads
            // AcSecurityGroupLevel rows for group 3.
            var lstUserLevel = userId != null ?
                _unitOfWork.Repository<AcSecurityUserLevel>().GetAllQueryable()
               .Where(p => p.SecurityUserCode == userId).Select(p => p.UserTypeCode).ToList() :
               _unitOfWork.Repository<AcSecurityGroupLevel>().GetAllQueryable()
               .Where(p => p.SecurityGroupCode == groupId).Select(p => p.UserTypeCode).ToList();

            // Output follows the catalogue's order. The label is chosen per item from the current
            // language: Arabic_Name for Arabic, Name otherwise.
            foreach (var item in lstUserType)
            {
                lstUserTypeLevels.Add(new SecurityUserLevelDto
                {
                    UserTypeCode = item.UserTypeCode,
                    UserTypeName = DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? item.Arabic_Name : item.Name,
                    IsSelected = lstUserLevel.Contains(item.UserTypeCode)
                });
            }

            return lstUserTypeLevels;
        }

        public List<SecurityUserTransTypeDto> GetUserTransType(int groupId, int? userId)
        {
            var lstUserTrnasTypeLevels = new List<SecurityUserTransTypeDto>();

            var lstTransType = _unitOfWork.Repository<AcTransactionType>()
                .GetAll().ToList();
            // Same user-over-group choice as GetUserTypeLevel. Unlike there, every transaction
            // type in the catalogue is listed, with no code filter.
            var lstTransTypeLevel = userId != null ?
                _unitOfWork.Repository<AcSecurityUserTransType>().GetAllQueryable()
               .Where(p => p.SecurityUserCode == userId).Select(p => p.TransactionTypeCode).ToList() :
               _unitOfWork.Repository<AcSecurityGroupTransType>().GetAllQueryable()
               .Where(p => p.SecurityGroupCode == groupId).Select(p => p.TransactionTypeCode).ToList();

            foreach (var item in lstTransType)
            {
                lstUserTrnasTypeLevels.Add(new SecurityUserTransTypeDto
                {
                    TransactionTypeCode = item.TransactionTypeCode,
                    TransactionTypeName = DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? item.Arabic_Name : item.Name,
                    IsSelected = lstTransTypeLevel.Contains(item.TransactionTypeCode)
                });
            }

            return lstUserTrnasTypeLevels;
        }

        public List<SecurityUserExportAuthorityDto> GetUserExportAuthority(int groupId, int? userId, int? locationCode)
        {
            var lstUserAuthorityLevels = new List<SecurityUserExportAuthorityDto>();

            // Keeps only authorities at the given location that have at least one
            // SecurityUserAuthorities row carrying the same authority code. This query is not run
            // until the foreach below enumerates it.
            var lstAuthority = _unitOfWork.Repository<AC_Authority>()
                .GetAllQueryable().Where(p => p.LocationCode == locationCode &&
                p.SecurityUserAuthorities.Any(w => w.AuthorityCode == p.AuthorityCode)).AsQueryable();

            // Assigned codes are not filtered by location. Codes that belong to other locations
            // simply never match an entry in lstAuthority, so they never show.
            var lstAuthorityLevel = userId != null ?
                _unitOfWork.Repository<AcSecurityUserExportAuthority>().GetAllQueryable()
               .Where(p => p.SecurityUserCode == userId).Select(p => p.AuthorityCode).ToList() :
               _unitOfWork.Repository<AcSecurityGroupExportAuthority>().GetAllQueryable()
               .Where(p => p.SecurityGroupCode == groupId).Select(p => p.AuthorityCode).ToList();

            foreach (var item in lstAuthority)
            {
                lstUserAuthorityLevels.Add(new SecurityUserExportAuthorityDto
                {
                    AuthorityCode = item.AuthorityCode,
                    AuthoritySerial = item.AuthoritySerial,
                    AuthorityName = DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? item.Arabic_Name : item.Name,
                    IsSelected = lstAuthorityLevel.Contains(item.AuthorityCode)
                });
            }

            return lstUserAuthorityLevels;
        }

        public int SaveUserAdminCommPrivilege(List<int> lstUsers, UserAdminCommPrivilegeSearchDto searchDto)
        {
            _unitOfWork.LogData = LogData;
            // An empty or null user list throws before anything is removed, so existing privileges
            // stay untouched.
            if (lstUsers == null || !lstUsers.Any())
            {
                throw new CustomException(Models.TelleTor.Resource.AdminCommRes.SaveUserPrivilegeError);
            }
            // Existing rows for these users are removed first, so the save replaces their
            // privileges instead of merging with them.
            _unitOfWork.Repository<AcSecurityUserLevel>()
                .RemoveRange(_unitOfWork.Repository<AcSecurityUserLevel>().GetAll().Where(p => lstUsers.Contains(p.SecurityUserCode)));

            _unitOfWork.Repository<AcSecurityUserTransType>()
                .RemoveRange(_unitOfWork.Repository<AcSecurityUserTransType>().GetAll().Where(p => lstUsers.Contains(p.SecurityUserCode)));

            // Export authorities are removed only when their authority belongs to
            // searchDto.LocationCode, so a user's authorities at other locations survive. The
            // Include loads AuthorityCodeNavigation, because the location test runs in memory
            // after ToList.
            _unitOfWork.Repository<AcSecurityUserExportAuthority>()
                .RemoveRange(_unitOfWork.Repository<AcSecurityUserExportAuthority>().GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation).ToList().Where(p => lstUsers.Contains(p.SecurityUserCode)
                && p.AuthorityCodeNavigation.LocationCode == searchDto.LocationCode));

            // Every user receives the same selections. For example, 3 users with 2 user levels and
            // 4 transaction types produce 6 AcSecurityUserLevel rows and 12
            // AcSecurityUserTransType rows.
            foreach (var item in lstUsers)
            {
                // A null list adds nothing. Because the matching rows were already removed above,
                // these users end up with none of that kind.
                if (searchDto.UserLevelLst != null)
                {
                    foreach (var itemUserLevel in searchDto.UserLevelLst)
                    {
                        var dto = new SecurityUserLevelDto();
                        dto.UserTypeCode = itemUserLevel.UserTypeCode;
                        dto.SecurityUserCode = item;
                        var userLevel = _mapper.Map<SecurityUserLevelDto, AcSecurityUserLevel>(dto);
                        _unitOfWork.Repository<AcSecurityUserLevel>().Add(userLevel);
                    }
                }

                if (searchDto.UserTransTypeLst != null)
                {
                    foreach (var itemUserTransType in searchDto.UserTransTypeLst)
                    {
                        var dto = new SecurityUserTransTypeDto();
                        dto.TransactionTypeCode = itemUserTransType.TransactionTypeCode;
                        dto.SecurityUserCode = item;
                        var userLevel = _mapper.Map<SecurityUserTransTypeDto, AcSecurityUserTransType>(dto);
                        _unitOfWork.Repository<AcSecurityUserTransType>().Add(userLevel);
                    }
                }

                if (searchDto.UserExportAuthorityLst != null)
                {
                    foreach (var itemUserExportAuthority in searchDto.UserExportAuthorityLst)
                    {
                        var dto = new SecurityUserExportAuthorityDto();
                        dto.AuthorityCode = itemUserExportAuthority.AuthorityCode;
                        dto.SecurityUserCode = item;
                        var userLevel = _mapper.Map<SecurityUserExportAuthorityDto, AcSecurityUserExportAuthority>(dto);
                        _unitOfWork.Repository<AcSecurityUserExportAuthority>().Add(userLevel);
                    }
                }
            }

            // Commit is called once, after all removals and additions. The method returns 1
            // whenever it gets past this call.
            _unitOfWork.Commit();
            return 1;
        }

        /// <summary>
        /// With a userId, the result holds just that user, and groupCode and locationCode are not
        /// used. Otherwise the result is the group's users at the location.
        /// </summary>
        public List<int> GetUsers(int groupCode, int? userId, int locationCode)
        {
            var lstUsers = new List<int> { };
            if (userId != null)
            {
                lstUsers.Add(userId.GetValueOrDefault());
            }
            else
            {
                lstUsers = GetUsersByGroup(locationCode, groupCode);
            }
            return lstUsers;
        }

        #endregion

        #region Common Functions 
        public List<int> GetUsersByGroup(int locationCode, int groupCode)
        {
            var users = _unitOfWork.Repository<DAL.TelleTor.Entities.SecurityUser>().GetAllQueryable();
            var securityUserLocation = _unitOfWork.Repository<DAL.TelleTor.Entities.AdminComm.BasicData.SecurityUserLocation>().GetAllQueryable();

            // Users are joined to their location rows. Only editable, active users of the group
            // with a row at locationCode are kept. Distinct stops a user with several matching
            // location rows from appearing twice.
            var lstUsers = users.Join(securityUserLocation, su => su.SecurityUserCode, sul => sul.SecurityUserCode, (su, sul) => new { su, sul }).
            Where(x => x.su.IsEditable && x.su.IsActive && x.su.SecurityGroupCode == groupCode && x.sul.LocationCode == locationCode).Select(x => x.su.SecurityUserCode).Distinct().ToList();

            return lstUsers;
        }

        public List<SecurityUserLevelDto> GetUserTypeLevels(int userCode)
        {
            // Unlike GetUserTypeLevel, this returns only the types actually assigned to the user
            // and leaves IsSelected unset. The language test is written inside the projection, and
            // the int? casts compare the language values as nullable integers.
            var lstUserType = _unitOfWork.Repository<AcSecurityUserLevel>()
                .GetAllQueryable().Include(a => a.UserTypeCodeNavigation)
                .Where(p => p.SecurityUserCode == userCode).Select(p => new SecurityUserLevelDto
                {
                    UserTypeCode = p.UserTypeCode,
                    UserTypeName = (int?)DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == (int?)Languages.Arabic ? p.UserTypeCodeNavigation.Arabic_Name : p.UserTypeCodeNavigation.Name
                }).ToList();
            // An empty list comes back when the user has no assigned types.
            return lstUserType;
        }
        #endregion
    }
}
