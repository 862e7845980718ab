/*
 * Lookup of email template types with names, an editable flag, a module code, an optional request
 * type code and an optional HaveUserAccount flag. The constructor creates both collections empty,
 * one for user template links and one for transaction templates.
 */
#nullable disable 
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class EmailTemplateType
    {
        public EmailTemplateType()
        {
            AcSecurityUserTemplates = new HashSet<AcSecurityUserTemplate>();
            AcTransactionTemplates = new HashSet<AcTransactionTemplate>();
        }

        public int EmailTemplateTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsEditable { get; set; }
        public int AppModuleCode { get; set; }
        public int? RequestTypeCode { get; set; }

        public bool? HaveUserAccount { get; set; }


        public virtual ICollection<AcSecurityUserTemplate> AcSecurityUserTemplates { get; set; }
        public virtual ICollection<AcTransactionTemplate> AcTransactionTemplates { get; set; }
    }
}
