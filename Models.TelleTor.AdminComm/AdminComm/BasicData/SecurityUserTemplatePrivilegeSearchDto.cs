/*
 * Plain search filter pairing one location code and a GroupIdz list with transaction and email
 * template codes.
 */
using FluentValidation;
using System.Collections.Generic;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class SecurityUserTemplatePrivilegeSearchDto
    {

        public int LocationCode { get; set; }
        public List<int> GroupIdz { get; set; }
        public int TransactionTemplateCode { get; set; }
        public int EmailTemplateTypeCode { get; set; }

    }
}
