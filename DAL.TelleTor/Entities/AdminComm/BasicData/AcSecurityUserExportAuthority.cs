/*
 * Links a security user to an authority code, with navigations to both the user and the authority.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public  class AcSecurityUserExportAuthority
    {
        public int SecurityUserAuthorityCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int AuthorityCode { get; set; }

        public virtual AC_Authority AuthorityCodeNavigation { get; set; }
        public virtual SecurityUser SecurityUserCodeNavigation { get; set; }
    }
}
