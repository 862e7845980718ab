/*
 * Links a security group code to a user type code, with a navigation to the user type only.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcSecurityGroupLevel
    {

        public int SecurityGroupLevelCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public int UserTypeCode { get; set; }

        public virtual UserType UserTypeCodeNavigation { get; set; }
    }
}
