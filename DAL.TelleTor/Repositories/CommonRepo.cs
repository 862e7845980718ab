/*
 * Looks up users, email templates and privileges, mixing raw SQL sent through DapperDataLayer on
 * the branch connection with LINQ queries on the TelleTorContext. GetUsersByIds and
 * GetToMailingList work as a chain for mail: the first loads active users with a resolved email,
 * and the second keeps only those subscribed to a template type whose address matches the email
 * pattern. The authorization checks grant access when a privilege is found either through the
 * user's security group or on the user directly.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.IRepositories;
using DAL.TelleTor.Model;
using Dapper;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Resource;
using DALTATO.Dapper;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DAL.TelleTor.Repositories
{
    public class CommonRepo : IRepositories.ICommonRepo, IDisposable
    {

        private TelleTorContext _dbContext;
        public CommonRepo(TelleTorContext context)
        {
            _dbContext = context;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposes the context passed to the constructor, so where that context is shared, as it
        /// is in UnitOfWork, disposing this repository ends it for every repository; clearing the
        /// field makes a second call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_dbContext == null)
                return;

            _dbContext.Dispose();
            _dbContext = null;
        }
        /// <summary>
        /// Returns the first template of that type, default or not, or null when there is none.
        /// </summary>
        public EmailTemplateModel? GetEmailTemplate(int templateTypeCode)
        {
            return _dbContext.EmailTemplates.Where(p => p.EmailTemplateTypeCode == templateTypeCode).Select(p => new EmailTemplateModel()
            {
                Subject = p.Subject,
                Body = p.Body,
                SubjectAppendCode = p.SubjectAppendCode,
                EmailTemplateTypeCode = p.EmailTemplateTypeCode
            }).FirstOrDefault();
        }

        public List<SecurityUser> GetUsersByIds(List<int> ids, Languages LanguageId)
        {
            // For ids [3, 7] this gives "3,7" and so IN (3,7); an empty list leaves IN (), which
            // the database rejects.
            string idsString = string.Join(",", ids);
            StringBuilder sbr = new StringBuilder();
            sbr.AppendLine(" SELECT  securityUser.SecurityUserCode, ");
            // Language value 1 selects Arabic_Name; any other value selects Name.
            sbr.AppendLine($" CASE  WHEN {(int)LanguageId} = 1 THEN securityUser.Arabic_Name  ELSE securityUser.Name   END AS Name,");
            // Uses the linked employee's email when the user's own is null; the LEFT JOIN keeps
            // users who have no employee row.
            sbr.AppendLine(" COALESCE(securityUser.Email, employee.EMail) AS Email, securityUser.RecieveEmailNotifications ");
            sbr.AppendLine(" FROM SecurityUser securityUser ");
            sbr.AppendLine(" LEFT JOIN Employees employee ON securityUser.EmployeeCode = employee.EmployeeCode ");
            sbr.AppendLine(" WHERE securityUser.IsActive = 1 ");
            sbr.AppendLine($" AND securityUser.SecurityUserCode IN ({idsString}) ");



            var result = DapperDataLayer.Query<SecurityUser>(ConnectionManager.BranchConnectionString, sbr.ToString()).ToList();

            return result;
        }

        public List<EmployeeDto> GetToMailingList(List<SecurityUser> users, int emailTemplateCode)
        {
            // For users 3 and 7 where only 7 is subscribed to the template type, just 7 remains,
            // and 7 is dropped as well if its email fails IsValidEmailAddress.
            List<int> lstSecurityUserReceiveNotification = GetSecurityUseByEmailTemplateType(users.Select(p => p.SecurityUserCode).ToList(), emailTemplateCode);
            List<EmployeeDto> lst = users.Where(p => lstSecurityUserReceiveNotification.Contains(p.SecurityUserCode) && IsValidEmailAddress(p.Email)).Select(
             (SecurityUser user) =>
                new EmployeeDto
                {
                    EMail = user.Email,
                    Name = user.Name
                }).ToList();
            return lst;
        }



        public List<int> GetSecurityUseByEmailTemplateType(List<int> idz, int emailTemplateTypeCode)
        {
            return _dbContext.SecurityUserEmailNotification.Where(p => idz.Contains(p.SecurityUserCode) && p.EmailTemplateTypeCode == emailTemplateTypeCode).Select(p => p.SecurityUserCode).ToList();
        }



        protected bool IsValidEmailAddress(string emailAddress)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return false;
            }
            // The pattern comes from the CommonPatternRes.Email resource.
            Regex regex = new Regex(CommonPatternRes.Email);

            return regex.IsMatch(emailAddress);
        }

        public string GetDefaultEmailTemplateBody(int templateTypeCode)
        {
            // SingleOrDefault throws if a type has more than one default template; with none, null
            // is returned despite the non-nullable string type.
            return _dbContext.EmailTemplates.Where(p => p.EmailTemplateTypeCode == templateTypeCode && p.IsDefault).Select(p => p.Body).SingleOrDefault()!;
        }
        public bool CheckAuthorization(int userCode, int privilegeCode)
        {
            try
            {

                // An unknown user code leaves securityUser null, the dereference on the next query
                // throws, and the catch turns that into false.
                var securityUser = DapperDataLayer.Query<SecurityUser>(ConnectionManager.BranchConnectionString, $"select * from SecurityUser where SecurityUserCode='{userCode}'").FirstOrDefault();

                var Code = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, $"select PrivilegeID from SecurityGroupDetail where SecurityGroupID='{securityUser!.SecurityGroupCode}' and PrivilegeID='{privilegeCode}' ").FirstOrDefault();

                var Code2 = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, $"select PrivilegeID from SecurityUserDetail where SecurityUserID='{userCode}' and PrivilegeID='{privilegeCode}' ").FirstOrDefault();
                // FirstOrDefault on int yields 0 when no row matches, so a value above 0 means the
                // privilege was found through the group or on the user.
                if (Code > 0 || Code2 > 0) return true;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        public bool CheckAuthorizationListPrivilege(int userCode, List<int> listPrivilegeCode)
        {
            try
            {
                string list = string.Join(",", listPrivilegeCode);
                // An unknown user yields 0 here, so the group query searches group 0; an empty
                // privilege list produces IN (), the query fails, and the catch returns false.
                var securityGroupCode = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, $"select SecurityGroupCode from SecurityUser where SecurityUserCode='{userCode}'").FirstOrDefault();

                var Code = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, $"select PrivilegeID from SecurityGroupDetail where SecurityGroupID='{securityGroupCode}' and PrivilegeID IN ({list})").FirstOrDefault();

                var Code2 = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, $"select PrivilegeID from SecurityUserDetail where SecurityUserID='{userCode}' and PrivilegeID IN ({list}) ").FirstOrDefault();
                if (Code > 0 || Code2 > 0) return true;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
    }
}
