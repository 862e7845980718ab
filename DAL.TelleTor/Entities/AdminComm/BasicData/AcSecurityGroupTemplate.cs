/*
 * Links a security group to a transaction template and an email template type by code alone, with
 * no navigations.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcSecurityGroupTemplate
    {
        public int SecurityGroupTemplateCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public int TransactionTemplateCode { get; set; }
        public int EmailTemplateTypeCode { get; set; }
    }
}
