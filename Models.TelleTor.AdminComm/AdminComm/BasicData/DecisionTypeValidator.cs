/*
 * Requires a decision type's name, Arabic name and serial. Each is capped by a shared length
 * constant and has separate resource messages for the missing case and the too-long case.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class DecisionTypeValidator : AbstractValidator<DecisionTypeDto>
    {
        public DecisionTypeValidator()
        {
            RuleFor(x => x.Name).NotEmpty().WithMessage(AdminCommRes.NameRequired)
                         .MaximumLength(PropertiesLengthFields.NameMaxLength)
                         .WithMessage(AdminCommRes.NameExceededMaxLength);
            RuleFor(x => x.Arabic_Name).NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired)
                         .MaximumLength(PropertiesLengthFields.Arabic_NameMaxLength)
                         .WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
            // The serial uses the same length constant as authority serials in AuthorityValidator;
            // the code itself is not checked, so a null code passes.
            RuleFor(x => x.DecisionTypeSerial).NotEmpty().WithMessage(AdminCommRes.DecisionTypeSerialRequired)
                       .MaximumLength(PropertiesLengthFields._20_)
                       .WithMessage(AdminCommRes.DecisionTypeSerialExceededMaxLength);
        }
    }
}
