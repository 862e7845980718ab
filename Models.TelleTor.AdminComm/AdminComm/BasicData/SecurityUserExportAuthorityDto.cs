/*
 * Authority entry for a security user that carries the authority's name and serial alongside the
 * codes, plus an IsSelected flag.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class SecurityUserExportAuthorityDto
    {
        public int SecurityUserAuthorityCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int AuthorityCode { get; set; }
        public string AuthorityName { get; set; }
        public string AuthoritySerial { get; set; }
        public bool IsSelected { get; set; }
    }
}
