/*
 * Pairs a group id and a nullable user id with a list of SecurityUserTemplateDto entries.
 */
using FluentValidation;
using System.Collections.Generic;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class UserAdminTemplatePrivilegeSearchDto
    {
        public int GroupId { get; set; }
        public int? UserId { get; set; }
        public List<SecurityUserTemplateDto> UserEmailTemplateLst { get; set; }
        
    }
}
