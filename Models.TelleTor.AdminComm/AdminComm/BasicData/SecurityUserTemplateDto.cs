/*
 * Pairs a security user with a transaction template and an email template type. It also carries
 * the user name, the email template name and an IsSelected flag.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class SecurityUserTemplateDto
    {
        public int SecurityUserTemplateCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int TransactionTemplateCode { get; set; }
        public int EmailTemplateTypeCode { get; set; }
        public string SecurityUserName { get; set; }
        public string EmailTemplateName { get; set; }
        public bool IsSelected { get; set; }
    }
}
