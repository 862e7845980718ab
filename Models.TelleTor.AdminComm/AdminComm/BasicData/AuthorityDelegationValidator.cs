/*
 * Holds the FluentValidation rules for an authority delegation. Both authority codes must be set
 * and positive, and both dates must differ from DateTime.MinValue. The end date may not come
 * before the start date, and an authority may not delegate to itself.
 */
using System;
using FluentValidation;
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm.BasicData;

public class AuthorityDelegationValidator : AbstractValidator<AuthorityDelegationDto>
{
    public AuthorityDelegationValidator()
    {
        // NotEmpty rejects the default value and GreaterThan(0) also rejects negatives, so 0 and
        // -3 both produce the same required message.
        RuleFor(x => x.AuthorityCode).NotEmpty().WithMessage(AdminCommRes.AuthorityRequired)
                                     .GreaterThan(0).WithMessage(AdminCommRes.AuthorityRequired);
        RuleFor(x => x.DelegatorAuthorityCode).NotEmpty().WithMessage(AdminCommRes.DelegatedAuthorityRequired)
                                     .GreaterThan(0).WithMessage(AdminCommRes.DelegatedAuthorityRequired);
        RuleFor(x => x.FromDate).NotEqual(DateTime.MinValue).WithMessage(AdminCommRes.FromDateRequired);
        RuleFor(x => x.ToDate).NotEqual(DateTime.MinValue).WithMessage(AdminCommRes.ToDateRequired);
        // The When guard skips the order check while either date is unset, so a missing date
        // reports only its own required message; equal dates pass because the test is >=.
        RuleFor(x => x).Must(x => x.ToDate >= x.FromDate)
                       .WithMessage(AdminCommRes.MsgToDateLessThanFromDate)
                       .When(x => x.ToDate != DateTime.MinValue && x.FromDate != DateTime.MinValue);
        // This rule runs only when the two codes match, and then it fails, so codes 5 and 5
        // produce this message.
        RuleFor(x => x).Must(x => x.AuthorityCode != x.DelegatorAuthorityCode)
                       .WithMessage(AdminCommRes.MsgAuthorityAndDelegatorShouldNotBeSame)
                       .When(x => x.AuthorityCode == x.DelegatorAuthorityCode);
    }
}
