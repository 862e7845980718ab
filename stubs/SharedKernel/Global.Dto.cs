// Stand-in for the vendor's SharedKernel.Global.Dto (not to be had here): the DTOs the project
// passes around, with the members its code reads and sets.
using DALTATO.ExtensionMethods.Paging;

namespace SharedKernel.Global.Dto
{
    public class QuickSearchDto
    {
        public PagingRequest PagingRequest { get; set; } = new PagingRequest();
    }

    public class EmailTemplateDto
    {
        public int EmailTemplateTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class EmployeeDto
    {
        public string Name { get; set; }
        public string EMail { get; set; }
    }

    public class DepartmentListDto
    {
        public string DepartmentCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}

namespace SharedKernel.Global.Dto
{
    /// <summary>A row of the ERP client's Branches table, with the branch's settings.</summary>
    public class BranchModel
    {
        public int BranchId { get; set; }
        public string DCenterFolderName { get; set; }
        public List<AppSettingModel> BranchAppSettings { get; set; }
    }

    public class AppSettingModel
    {
        public int AppSettingId { get; set; }
        public string KeySetting { get; set; }
        public string ValueSetting { get; set; }
    }
}
