/*
 * Checks an AC_TrackDto with FluentValidation, requiring a transaction type and both names within
 * a set length, and reports each failure with an AdminCommRes message.
 */
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;
using FluentValidation;


namespace Models.TelleTor.AdminComm.BasicData;


public class AC_TrackValidator : AbstractValidator<AC_TrackDto>
    {
        public AC_TrackValidator()
        {
            // TransactionTypeCode is a non-nullable int, so zero stands for unset, and
            // GreaterThan(0) rejects it along with negatives.
            RuleFor(x => x.TransactionTypeCode)
                .GreaterThan(0).WithMessage(AdminCommRes.TransactionTypeRequired);
            // NotEmpty rejects null, empty and whitespace-only names, and MaximumLength bounds
            // them by the PropertiesLengthFields._100_ constant.
            RuleFor(x => x.Name)
                .NotEmpty().WithMessage(AdminCommRes.NameRequired)
                .MaximumLength(PropertiesLengthFields._100_).WithMessage(AdminCommRes.NameExceededMaxLength);
            RuleFor(x => x.Arabic_Name)
                .NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired)
                .MaximumLength(PropertiesLengthFields._100_).WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
        }
    }
