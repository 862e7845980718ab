/*
 * Pairs a security user with a user type code and its name, plus an IsSelected flag on each
 * pairing.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class SecurityUserLevelDto
    {
        public int SecurityUserLevelCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int UserTypeCode { get; set; }
        public string UserTypeName { get; set; }
        public bool IsSelected { get; set; }
    }
}
