/*
 * Stores a named transaction template body under one email template type, with an IsDefault flag.
 * The constructor creates the AcSecurityUserTemplates set that links users to this template.
 */
#nullable disable
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTransactionTemplate
    {
        public AcTransactionTemplate()
        {
            AcSecurityUserTemplates = new HashSet<AcSecurityUserTemplate>();
        }

        public int TransactionTemplateCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int EmailTemplateTypeCode { get; set; }
        public string Body { get; set; }
        public bool IsDefault { get; set; }

        public virtual EmailTemplateType EmailTemplateTypeCodeNavigation { get; set; }
        public virtual ICollection<AcSecurityUserTemplate> AcSecurityUserTemplates { get; set; }
    }
}
