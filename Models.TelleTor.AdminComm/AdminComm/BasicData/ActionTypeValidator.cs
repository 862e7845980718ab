/*
 * Requires both names of an ActionTypeDto and limits each by its own length constant, reporting
 * AdminCommRes messages; ActionTypeCode and NeedReply are not checked.
 */
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;
using FluentValidation;

namespace Models.TelleTor.AdminComm.BasicData;

public class ActionTypeValidator : AbstractValidator<ActionTypeDto>
{
    public ActionTypeValidator()
    {
        // Name and Arabic_Name use separate limits, NameMaxLength and Arabic_NameMaxLength, so
        // changing one leaves the other unchanged.
        RuleFor(x => x.Name)
            .NotEmpty().WithMessage(AdminCommRes.NameRequired)
            .MaximumLength(PropertiesLengthFields.NameMaxLength).WithMessage(AdminCommRes.NameExceededMaxLength);
        RuleFor(x => x.Arabic_Name)
            .NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired)
            .MaximumLength(PropertiesLengthFields.Arabic_NameMaxLength).WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
    }
}
