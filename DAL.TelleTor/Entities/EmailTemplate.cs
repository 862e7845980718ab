/*
 * Stores a mail template of a given type, with subject, body and message template text. IsDefault
 * flags the default template, and the nullable codes may be absent.
 */
namespace DAL.TelleTor.Entities
{
    public class EmailTemplate
    {
        public int EmailTemplateCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int EmailTemplateTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsDefault { get; set; }
        public int? SubjectAppendCode { get; set; }
        public byte? GeneralTypeCode { get; set; }
        public int? JobTypeCode { get; set; }
        public string MessageTemplate { get; set; }

    }
}
