/*
 * Holds an authority code plus optional location and user authority lists used to prepare a
 * referral.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class FeaturePrepareReferralMainCompanyDto
{
    public int AuthorityCode { get; set; }
    public List<AuthorityDto>? LocationAuthorityList { get; set; }
    public List<AuthorityDto>? UserAuthorities { get; set; }
}
