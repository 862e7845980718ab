/*
 * Defines a transaction category shape and a FluentValidation validator for it. The validator
 * checks only Name and Arabic_Name and leaves the nullable code unchecked.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class TransactionCategoryDto
    {
        public int? TransactionCategoryCode
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Arabic_Name
        {
            get;
            set;
        }

    }

    public class TransactionCategoryValidator : AbstractValidator<TransactionCategoryDto>
    {
        public TransactionCategoryValidator()
        {

            // NotEmpty fails on null, empty or whitespace-only strings, so a blank name gets the
            // required message.
            RuleFor(x => x.Name).NotEmpty().WithMessage(AdminCommRes.NameRequired);
            // Kept apart from NotEmpty because MaximumLength passes on null, so a null name fails
            // only the required rule, not both.
            RuleFor(x => x.Name).MaximumLength(PropertiesLengthFields.NameMaxLength).WithMessage(AdminCommRes.NameExceededMaxLength);

            RuleFor(x => x.Arabic_Name).NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired);
            // The Arabic limit comes from its own constant, which need not match the Name limit.
            RuleFor(x => x.Arabic_Name).MaximumLength(PropertiesLengthFields.Arabic_NameMaxLength).WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
            
        }
    }
}
