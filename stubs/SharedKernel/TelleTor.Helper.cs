// Stand-in for the vendor's SharedKernel.TelleTor.Helper (not to be had here): the employee filter
// and the approver kinds that EmployeeRepo resolves.
namespace SharedKernel.TelleTor.Helper
{
    public static class Utilities
    {
        public enum UserType { AdminMgr = 1, Manager = 2, DeptManager = 3, DivManager = 4, Employee = 5 }
    }

    public class EmployeeSearch
    {
        public List<string> SectionCode { get; set; } = new List<string>();
        public List<int> UserEmployees { get; set; } = new List<int>();
        public int? EmpCode { get; set; }
        public byte? LocationCode { get; set; }
        public List<byte> SrchUserLocations { get; set; } = new List<byte>();
        public string SrchDivisionCode { get; set; }
        public int? SrchGeneralTypeCode { get; set; }
    }
}
