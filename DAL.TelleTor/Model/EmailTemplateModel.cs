/*
 * Carries the same fields as EmailTemplate except MessageTemplate, so that text is never part of
 * this model and any mapping into it drops that text.
 */
namespace DAL.TelleTor.Model
{
    public class EmailTemplateModel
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
    }
}
