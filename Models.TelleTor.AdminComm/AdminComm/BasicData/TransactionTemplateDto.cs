/*
 * Defines a transaction template tied to an email template type, plus its validator. The validator
 * checks both names, a positive type code and a non-empty body, while EmailTemplateTypeName and
 * IsDefault go unchecked.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class TransactionTemplateDto
    {
        public int? TransactionTemplateCode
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

        public int EmailTemplateTypeCode
        {
            get;
            set;
        }

        public string EmailTemplateTypeName
        {
            get;
            set;
        }

        public string Body
        {
            get;
            set;
        }

        public bool IsDefault
        {
            get;
            set;
        }


    }

    public class TransactionTemplateValidator : AbstractValidator<TransactionTemplateDto>
    {
        public TransactionTemplateValidator()
        {

            RuleFor(x => x.Name).NotEmpty().WithMessage(AdminCommRes.NameRequired);
            RuleFor(x => x.Name).MaximumLength(PropertiesLengthFields.NameMaxLength).WithMessage(AdminCommRes.NameExceededMaxLength);

            RuleFor(x => x.Arabic_Name).NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired);
            // The Arabic cap uses PropertiesLengthFields._100_, a different constant from the one
            // TransactionCategoryValidator uses for the same field.
            RuleFor(x => x.Arabic_Name).MaximumLength(PropertiesLengthFields._100_).WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);

            // The code is a non-nullable int, so an unset value arrives as 0. InclusiveBetween(1,
            // int.MaxValue) rejects it with the required message: 0 fails, 1 passes.
            RuleFor(x => x.EmailTemplateTypeCode).InclusiveBetween(1, int.MaxValue).WithMessage(AdminCommRes.TemplateTypeRequired);

            RuleFor(x => x.Body).NotEmpty().WithMessage(AdminCommRes.BodyRequired);
        }
    }
}
