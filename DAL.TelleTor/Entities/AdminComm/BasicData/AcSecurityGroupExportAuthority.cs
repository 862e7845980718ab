/*
 * Links a security group code to an authority code. Only the authority has a navigation; the group
 * code is a bare int.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public  class AcSecurityGroupExportAuthority
    {
        public int SecurityGroupAuthorityCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public int AuthorityCode { get; set; }

        public virtual AC_Authority AuthorityCodeNavigation { get; set; }
    }
}
