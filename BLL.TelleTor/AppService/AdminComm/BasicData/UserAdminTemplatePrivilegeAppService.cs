/*
 * Reads and saves which transaction templates a security user or security group is granted. The
 * two listing methods return every template of one fixed type code, each marked selected when its
 * code appears among the user's or the group's grants. Save picks the user or group path from the
 * request and replaces that owner's stored grants in one commit.
 * GetEmailTemplateByTypeAndUserPrivilege joins a user's direct grants with those of the user's
 * group. GetAllTransactionTemplateByType lists templates with no grant check.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    /// <summary>
    /// Its only shared state is the injected unit of work, the mapper and LogData.
    /// </summary>
    public class UserAdminTemplatePrivilegeAppService : IUserAdminTemplatePrivilegeAppService, ILogData
    {

        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Set by the caller; only Save copies it onto the unit of work, so the direct save methods
        /// commit without assigning it here.
        /// </summary>
        public LogData LogData { get; set; }

        public UserAdminTemplatePrivilegeAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Returns every template whose type code is 118, not just the granted ones, so a caller
        /// can show the full list with grants ticked.
        /// </summary>
        public List<SecurityUserTemplateDto> GetUserTransactionContent(int groupId, int? userId)
        {
            var resultDto = new List<Models.TelleTor.AdminComm.BasicData.SecurityUserTemplateDto> { };

            var transactionContents = _unitOfWork.Repository<AcTransactionTemplate>().GetAllQueryable().Where(p => p.EmailTemplateTypeCode == 118).ToList();

            var securityGroupTemplateList = _unitOfWork.Repository<AcSecurityGroupTemplate>().GetAllQueryable().Where(p => p.SecurityGroupCode == groupId).Select(p => p.TransactionTemplateCode).ToList();

            var securityUserTemplateList = _unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where(p => p.SecurityUserCode == userId).Select(p => p.TransactionTemplateCode).ToList();

            // Group codes are appended so that a template granted to either the user or the group
            // shows as selected. Duplicates do no harm because the list is only used with
            // Contains.
            securityUserTemplateList.AddRange(securityGroupTemplateList);

            foreach (var item in transactionContents)
            {
                // The display name is Arabic_Name when the current language is RTL, and Name
                // otherwise.
                resultDto.Add(new SecurityUserTemplateDto
                {
                    TransactionTemplateCode = item.TransactionTemplateCode,
                    EmailTemplateTypeCode = item.EmailTemplateTypeCode,
                    EmailTemplateName = ApplicationContext.AppConfiguration.CurrentLanguage == SharedKernel.Global.Languages.RTL ? item.Arabic_Name : item.Name,
                    IsSelected = securityUserTemplateList.Contains(item.TransactionTemplateCode)
                });
            }

            return resultDto;
        }

        /// <summary>
        /// Matches GetUserTransactionContent except that it filters on type code 119.
        /// </summary>
        public List<SecurityUserTemplateDto> GetUserReplayContent(int groupId, int? userId)
        {
            var resultDto = new List<Models.TelleTor.AdminComm.BasicData.SecurityUserTemplateDto> { };

            var transactionContents = _unitOfWork.Repository<AcTransactionTemplate>().GetAllQueryable().Where(p => p.EmailTemplateTypeCode == 119).ToList();

            var securityGroupTemplateList = _unitOfWork.Repository<AcSecurityGroupTemplate>().GetAllQueryable().Where(p => p.SecurityGroupCode == groupId).Select(p => p.TransactionTemplateCode).ToList();

            var securityUserTemplateList = _unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where(p => p.SecurityUserCode == userId).Select(p => p.TransactionTemplateCode).ToList();

            securityUserTemplateList.AddRange(securityGroupTemplateList);

            foreach (var item in transactionContents)
            {
                resultDto.Add(new SecurityUserTemplateDto
                {
                    TransactionTemplateCode = item.TransactionTemplateCode,
                    EmailTemplateTypeCode = item.EmailTemplateTypeCode,
                    EmailTemplateName = ApplicationContext.AppConfiguration.CurrentLanguage == SharedKernel.Global.Languages.RTL ? item.Arabic_Name : item.Name,
                    IsSelected = securityUserTemplateList.Contains(item.TransactionTemplateCode)
                });
            }

            return resultDto;
        }

        public int SaveUserAdminTemplatePrivilege(int userCode, List<SecurityUserTemplateDto> userEmailTemplateLst)
        {
            // Existing rows for this user are marked for removal before the new ones are added,
            // and Commit persists both together. A null or empty list therefore leaves the user
            // with no direct grants.
            _unitOfWork.Repository<AcSecurityUserTemplate>().RemoveRange(_unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where(p => userCode == p.SecurityUserCode));

            if (userEmailTemplateLst != null)
            {
                foreach (var item in userEmailTemplateLst)
                {
                    // Only the two codes are copied from each item, and SecurityUserCode is forced
                    // to userCode, so any user code on the incoming item is ignored.
                    SecurityUserTemplateDto model = new SecurityUserTemplateDto();
                    model.TransactionTemplateCode = item.TransactionTemplateCode;
                    model.EmailTemplateTypeCode = item.EmailTemplateTypeCode;
                    model.SecurityUserCode = userCode;

                    AcSecurityUserTemplate request = _mapper.Map<SecurityUserTemplateDto, AcSecurityUserTemplate>(model);
                    _unitOfWork.Repository<AcSecurityUserTemplate>().Add(request);
                }
            }

            // Returns the int that Commit produces for the combined removals and additions.
            return _unitOfWork.Commit();
        }

        /// <summary>
        /// Group counterpart of SaveUserAdminTemplatePrivilege. Items arrive as
        /// SecurityUserTemplateDto but are copied into a SecurityGroupTemplateDto so the mapper can
        /// produce an AcSecurityGroupTemplate.
        /// </summary>
        public int SavGroupAdminTemplatePrivilege(int groupCode, List<SecurityUserTemplateDto> groupEmailTemplateLst)
        {
            _unitOfWork.Repository<AcSecurityGroupTemplate>().RemoveRange(_unitOfWork.Repository<AcSecurityGroupTemplate>().GetAllQueryable().Where(p => groupCode == p.SecurityGroupCode));

            if (groupEmailTemplateLst != null)
            {
                foreach (var item in groupEmailTemplateLst)
                {
                    var model = new SecurityGroupTemplateDto();
                    model.TransactionTemplateCode = item.TransactionTemplateCode;
                    model.EmailTemplateTypeCode = item.EmailTemplateTypeCode;
                    model.SecurityGroupCode = groupCode;

                    var entity = _mapper.Map<SecurityGroupTemplateDto, AcSecurityGroupTemplate>(model);
                    _unitOfWork.Repository<AcSecurityGroupTemplate>().Add(entity);
                }
            }

            return _unitOfWork.Commit();
        }

        public int Save(UserAdminTemplatePrivilegeSearchDto searchDto)
        {
            // Assigned before either save path runs, so the Commit inside that path sees this
            // LogData.
            _unitOfWork.LogData = LogData;
            // UserId takes priority: with UserId 5 and GroupId 2, only user 5's rows are replaced,
            // and GroupId is ignored. The group path runs only when UserId is null.
            if (searchDto.UserId.HasValue)
            {
                return SaveUserAdminTemplatePrivilege((int)searchDto.UserId, searchDto.UserEmailTemplateLst);
            }

            return SavGroupAdminTemplatePrivilege(searchDto.GroupId, searchDto.UserEmailTemplateLst);
        }

        /// <summary>
        /// Returns the templates granted to the user directly or through the user's security group.
        /// If no SecurityUser row matches, FirstOrDefault yields the default value of the group
        /// code's type.
        /// </summary>
        public List<TransactionTemplateDto> GetEmailTemplateByTypeAndUserPrivilege(int? emailTemplateTypeCode, int userCode)
        {
            // user related group details
            var securityGroupCode = _unitOfWork.Repository<SecurityUser>().GetAllQueryable().Where(p => p.SecurityUserCode == userCode).Select(p => p.SecurityGroupCode).FirstOrDefault();

            // A null emailTemplateTypeCode means every type, here as in the final filter.
            var transactionTemplateCodes = _unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where(p => p.SecurityUserCode == userCode && (emailTemplateTypeCode == null || p.EmailTemplateTypeCode == emailTemplateTypeCode))
                                .Select(p => p.TransactionTemplateCode).ToList();

            // The group grants are filtered by the same optional type code as the user grants.
            var groupTransactionTemplateCodes = _unitOfWork.Repository<AcSecurityGroupTemplate>().GetAllQueryable().Where(p => p.SecurityGroupCode == securityGroupCode && (emailTemplateTypeCode == null || p.EmailTemplateTypeCode == emailTemplateTypeCode))
                                .Select(p => p.TransactionTemplateCode).ToList();

            // Example: type 118, with the user granted code 3 and the group granted code 7, gives
            // the codes {3, 7}.
            transactionTemplateCodes.AddRange(groupTransactionTemplateCodes);

            // The type filter is applied again to the templates themselves. This matters because
            // the grant rows' own EmailTemplateTypeCode may differ from the template's. The result
            // carries no type code.
            return _unitOfWork.Repository<AcTransactionTemplate>().GetAll()
               .Where(p => emailTemplateTypeCode == null || p.EmailTemplateTypeCode == emailTemplateTypeCode)
               .Where(p => transactionTemplateCodes.Contains(p.TransactionTemplateCode))
               .Select(s => new TransactionTemplateDto
               {
                   TransactionTemplateCode = s.TransactionTemplateCode,
                   Name = s.Name,
                   Arabic_Name = s.Arabic_Name,
               }).ToList();
        }

        /// <summary>
        /// Lists every template of the given type, or every template when the type is null, with no
        /// privilege check.
        /// </summary>
        public List<TransactionTemplateDto> GetAllTransactionTemplateByType(int? emailTemplateTypeCode)
        {
            return _unitOfWork.Repository<AcTransactionTemplate>().GetAllQueryable()
               .Where(p => emailTemplateTypeCode == null || p.EmailTemplateTypeCode == emailTemplateTypeCode)
               .Select(s => new TransactionTemplateDto
               {
                   TransactionTemplateCode = s.TransactionTemplateCode,
                   Name = s.Name,
                   Arabic_Name = s.Arabic_Name
               }).ToList();
        }
    }
}
