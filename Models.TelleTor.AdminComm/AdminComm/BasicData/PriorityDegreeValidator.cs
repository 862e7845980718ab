/*
 * Holds the FluentValidation rules for PriorityDegreeDto. Names are required and length-capped.
 * The duration and its type must fall in the range 1 to 255, and the colour must be non-empty.
 * Each of the six reminder settings must be present.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;

namespace Models.TelleTor.AdminComm.BasicData;

public class PriorityDegreeValidator : AbstractValidator<PriorityDegreeDto>
{
    public PriorityDegreeValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage(AdminCommRes.NameRequired)
                     .MaximumLength(PropertiesLengthFields.NameMaxLength)
                     .WithMessage(AdminCommRes.NameExceededMaxLength);
        RuleFor(x => x.Arabic_Name).NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired)
                     .MaximumLength(PropertiesLengthFields.Arabic_NameMaxLength)
                     .WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
        // Duration is an int, so NotEmpty rejects 0 and InclusiveBetween bounds the rest; 300
        // passes NotEmpty and gets only the range message, while 0 fails both checks.
        RuleFor(x => x.Duration).NotEmpty().WithMessage(AdminCommRes.DurationRequired)
                     .InclusiveBetween(1, 255).WithMessage(AdminCommRes.DurationRange);
        // DurationType is a byte, so the range 1 to 255 excludes only 0, the same value NotEmpty
        // already rejects, and both checks share one message.
        RuleFor(x => x.DurationType).NotEmpty().WithMessage(AdminCommRes.DurationTypeRequired)
                     .InclusiveBetween((byte)1, (byte)255).WithMessage(AdminCommRes.DurationTypeRequired);
        RuleFor(x => x.DegreeColor).NotEmpty().WithMessage(AdminCommRes.DegreeColorRequired);
        // The reminder fields use NotNull rather than NotEmpty, so 0 is accepted and only a
        // missing value fails.
        RuleFor(x => x.TransactionReminderTime).NotNull().WithMessage(AdminCommRes.TransactionReminderTimeRequired);
        RuleFor(x => x.ReminderTimeDurationType).NotNull().WithMessage(AdminCommRes.ReminderTimeDurationTypeRequired);
        RuleFor(x => x.ReminderTimeDuration).NotNull().WithMessage(AdminCommRes.ReminderTimeDurationRequired);
        RuleFor(x => x.ReminderTypeRepeat).NotNull().WithMessage(AdminCommRes.ReminderTypeRepeatRequired);
        RuleFor(x => x.ReminderDurationRepeat).NotNull().WithMessage(AdminCommRes.ReminderDurationRepeatRequired);
        RuleFor(x => x.CalculationOfReminderDuration).NotNull().WithMessage(AdminCommRes.CalculationOfReminderDurationRequired);
    }
}
