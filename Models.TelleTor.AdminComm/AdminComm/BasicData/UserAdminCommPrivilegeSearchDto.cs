/*
 * Bundles three privilege lists (levels, transaction types, export authorities) with a location
 * code, a group id and a nullable user id.
 */
using FluentValidation;
using System.Collections.Generic;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class UserAdminCommPrivilegeSearchDto
    {
        public List<SecurityUserLevelDto> UserLevelLst { get; set; }

        public List<SecurityUserTransTypeDto> UserTransTypeLst { get; set; }

        public List<SecurityUserExportAuthorityDto> UserExportAuthorityLst { get; set; }

        public int LocationCode { get; set; }

        public int GroupId { get; set; }
        public int? UserId { get; set; }

    }
}
