/*
 * Requires the user and authority codes to differ from 0; negative codes pass, because NotEqual(0)
 * excludes only that one value.
 */
using FluentValidation;
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm.BasicData;

public class SecurityUserAuthorityValidator : AbstractValidator<SecurityUserAuthorityDto>
{
    public SecurityUserAuthorityValidator()
    {
        RuleFor(x => x.SecurityUserCode).NotEqual(0).WithMessage(AdminCommRes.SecurityUserRequired);
        RuleFor(x => x.AuthorityCode).NotEqual(0).WithMessage(AdminCommRes.AuthorityRequired);
    }
}
