/*
 * Joins a security group to a transaction template and an email template type under its own row
 * code; all four fields are non-nullable ints.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class SecurityGroupTemplateDto
    {
        public int SecurityGroupTemplateCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public int TransactionTemplateCode { get; set; }
        public int EmailTemplateTypeCode { get; set; }
    }
}
