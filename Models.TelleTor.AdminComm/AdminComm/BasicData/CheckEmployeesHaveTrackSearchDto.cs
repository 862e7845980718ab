/*
 * Criteria for checking whether employees already have a track: a section, an optional employee
 * and location, and the user's employee and location lists.
 */
namespace Models.TelleTor.AdminComm.BasicData;

public class CheckEmployeesHaveTrackSearchDto
{
   public  string SectionCode { get; set; }=null!;
   public int? EmpCode { get; set; }
   public List<int> UserEmployees { get; set; } = null!;
   public byte? LocationCode { get; set; }
   public List<byte> SrchUserLocations { get; set; } = null!;
   public  string Country { get; set; }
}
