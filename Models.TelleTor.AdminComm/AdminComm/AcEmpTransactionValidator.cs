/*
 * FluentValidation validator for EmpTransactionDto with no rules, so every instance passes.
 */
using FluentValidation;

namespace Models.TelleTor.AdminComm
{
    public class AcEmpTransactionValidator : AbstractValidator<EmpTransactionDto>
    {
        public AcEmpTransactionValidator()
        {
        }
    }
}
