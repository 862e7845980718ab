/*
 * Validates DecisionSaveDto with FluentValidation, taking every message from AdminCommRes. It
 * requires the serial parts, authority, both dates, subject and type, and it caps the subject
 * length. It also checks that the main authority does not appear again among the additional
 * authorities.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;
using AdminCommRes = Models.TelleTor.Resource.AdminCommRes;


namespace Models.TelleTor.AdminComm
{
    public class DecisionValidator : AbstractValidator<DecisionSaveDto>
    {
        public DecisionValidator()
        {
            //Serial
            RuleFor(x => x.DecisionYear).NotEmpty().WithMessage(AdminCommRes.DecisionYearRequired);
            RuleFor(x => x.DecisionTypeSerial).NotEmpty().WithMessage(AdminCommRes.DecisionTypeSerialRequired);
            RuleFor(x => x.LocationCode).NotEmpty().WithMessage(AdminCommRes.LocationCodeRequired);
            RuleFor(x => x.AuthorityCode).NotEmpty().WithMessage(AdminCommRes.AuthorityRequired);
            // Paired with the NotEmpty rule above, an AuthorityCode of 0 reports both messages. A
            // negative code passes NotEmpty and fails only here.
            RuleFor(x => x.AuthorityCode).GreaterThan(0).WithMessage(AdminCommRes.ValueMustBeGreaterThanZero);
            RuleFor(x => x.DecisionDate).NotEmpty().WithMessage(AdminCommRes.DecisionDateRequired);
            RuleFor(x => x.DecisionDateHijri).NotEmpty().WithMessage(AdminCommRes.DecisionDateHijriRequired);
            RuleFor(x => x.Subject).NotEmpty().WithMessage(AdminCommRes.SubjectRequired);
            RuleFor(x => x.Subject).MaximumLength(PropertiesLengthFields._20_).WithMessage(AdminCommRes.SubjectExceededMaxLength);
            RuleFor(x => x.DecisionTypeCode).NotEmpty().WithMessage(AdminCommRes.DecisionTypeRequired);


            // Fails when AuthorityCode also appears among the DecisionAuthorities codes. For
            // AuthorityCode 5 with listed codes 2 and 5, it reports the duplicate message.
            RuleFor(model => model.AuthorityCode)
              .Must((model, authorityCode) => !model.DecisionAuthorities
                  .Select(p => p.AuthorityCode)
                  .Contains(authorityCode))
              .WithMessage(AdminCommRes.AuthorityDuplicatedLabel);

        }





    }
}
