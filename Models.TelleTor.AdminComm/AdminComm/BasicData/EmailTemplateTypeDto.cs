/*
 * Email template type record with names in two languages, an editable flag, an app module code and
 * an optional request type code.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class EmailTemplateTypeDto
    {
        public int EmailTemplateTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsEditable { get; set; }
        public int AppModuleCode { get; set; }
        public int? RequestTypeCode { get; set; }
    }
}
