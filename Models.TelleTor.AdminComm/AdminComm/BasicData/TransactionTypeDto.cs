/*
 * Carries a transaction type's code, two names and a track flag, and validates that both names are
 * present and within their configured maximum lengths.
 */
using FluentValidation;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class TransactionTypeDto
    {
       
        /// <summary>
        /// Nullable, and no rule here checks it.
        /// </summary>
        public int? TransactionTypeCode 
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

        public bool IsTrackRequired
        { 
            get; 
            set; 
        }

    }

    public class TransactionTypeValidator : AbstractValidator<TransactionTypeDto>
    {
        public TransactionTypeValidator()
        {

            // Each name gets two separate rules, so each failing rule adds its own message; a null
            // or empty name fails only the required rule.
            RuleFor(x => x.Name).NotEmpty().WithMessage(AdminCommRes.NameRequired);
            RuleFor(x => x.Name).MaximumLength(PropertiesLengthFields.NameMaxLength).WithMessage(AdminCommRes.NameExceededMaxLength);

            RuleFor(x => x.Arabic_Name).NotEmpty().WithMessage(AdminCommRes.Arabic_NameRequired);
            RuleFor(x => x.Arabic_Name).MaximumLength(PropertiesLengthFields.Arabic_NameMaxLength).WithMessage(AdminCommRes.Arabic_NameExceededMaxLength);
            
        }
    }

}
