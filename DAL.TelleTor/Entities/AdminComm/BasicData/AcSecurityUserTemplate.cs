/*
 * Links a security user to a transaction template and an email template type, with navigations to
 * all three. AcTransactionTemplate and EmailTemplateType each collect these rows.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcSecurityUserTemplate
    {

        public int SecurityUserTemplateCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int TransactionTemplateCode { get; set; }
        public int EmailTemplateTypeCode { get; set; }

        public virtual EmailTemplateType EmailTemplateTypeCodeNavigation { get; set; }
        public virtual SecurityUser SecurityUserCodeNavigation { get; set; }
        public virtual AcTransactionTemplate TransactionTemplateCodeNavigation { get; set; }
    }
}
