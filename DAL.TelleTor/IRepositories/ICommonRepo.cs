/*
 * Disposable repository contract for email templates, building a mailing list from users and a
 * template code, loading users by ids in a given language, and checking privileges.
 * CheckAuthorizationListPrivilege takes several privilege codes for one user; whether any or all
 * must match is left to the implementation.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;
using DAL.TelleTor.Repositories;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using System;
using System.Collections.Generic;


namespace DAL.TelleTor.IRepositories
{
    public interface ICommonRepo : IDisposable
    {

        public EmailTemplateModel GetEmailTemplate(int templateTypeCode);

        public List<EmployeeDto> GetToMailingList(List<SecurityUser> users, int emailTemplateCode);


        public List<SecurityUser> GetUsersByIds(List<int> ids, SharedKernel.Global.Languages LanguageId);


        public string GetDefaultEmailTemplateBody(int templateTypeCode);

        public bool CheckAuthorization(int userCode, int privilegeCode);

        public bool CheckAuthorizationListPrivilege(int userCode, List<int> listPrivilegeCode);

    }
}
