/*
 * Links a security user to a user type code, with navigations to both the user and the user type.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcSecurityUserLevel
    {
        public int SecurityUserLevelCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int UserTypeCode { get; set; }

        public virtual SecurityUser SecurityUserCodeNavigation { get; set; }
        public virtual UserType UserTypeCodeNavigation { get; set; }
    }
}
