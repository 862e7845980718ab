/*
 * Full authority record with a nullable code, serials, names in two languages, location and kind
 * codes, active and delegate flags, a short name, an optional level and a department code.
 * AuthorityValidator checks this record.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class AuthorityDto
    {
        public int? AuthorityCode { get; set; }
        public string AuthoritySerial { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public byte LocationCode { get; set; }
        public byte AuthorityKind { get; set; }
        public string ExternalAuthoritySerial { get; set; }
        public bool IsActive { get; set; }
        public bool IsDelegate { get; set; }
        public string ShortName { get; set; }
        public byte? AuthorityLevel { get; set; }
        public string DepartmentCode { get; set; }
    }
}
