/*
 * Holds the FluentValidation rules for AuthorityDto. The serial, both names and the short name are
 * required. The serial and names are capped by shared length constants, each with its own too-long
 * message. The location and kind codes must be set.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;

namespace Models.TelleTor.AdminComm.BasicData;

public class AuthorityValidator : AbstractValidator<AuthorityDto>
{
    public AuthorityValidator()
    {
        RuleFor(x => x.AuthoritySerial).NotEmpty().WithMessage(AdminCommRes.AuthoritySerialRequired)
                     .MaximumLength(PropertiesLengthFields._20_)
                     .WithMessage(AdminCommRes.AuthoritySerialExceededMaxLength);
        RuleFor(x => x.Name).NotEmpty().WithMessage(AdminCommRes.NameRequired)
                     .MaximumLength(PropertiesLengthFields.NameMaxLength)
                     .WithMessage(AdminCommRes.NameExceededMaxLength);
        RuleFor(x => x.Arabic_Name).NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired)
                     .MaximumLength(PropertiesLengthFields.Arabic_NameMaxLength)
                     .WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
        // LocationCode and AuthorityKind are bytes, so NotEmpty fails only on 0 and any value from
        // 1 to 255 passes.
        RuleFor(x => x.LocationCode).NotEmpty().WithMessage(AdminCommRes.LocationCodeRequired);
        RuleFor(x => x.AuthorityKind).NotEmpty().WithMessage(AdminCommRes.AuthorityKindRequired);
        // The external serial is optional: only its length is checked, and a null value passes
        // MaximumLength.
        RuleFor(x => x.ExternalAuthoritySerial).MaximumLength(PropertiesLengthFields._20_)
                     .WithMessage(AdminCommRes.ExternalAuthoritySerialExceededMaxLength);
        // The short name has a required check but no length cap.
        RuleFor(x => x.ShortName).NotEmpty().WithMessage(AdminCommRes.ShortName);
    }
}
