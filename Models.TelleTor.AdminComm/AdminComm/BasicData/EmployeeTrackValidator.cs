/*
 * Requires a non-zero transaction type code and a track code; on the nullable TrackCode, NotEmpty
 * rejects both null and 0.
 */
using FluentValidation;
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm.BasicData;

public class EmployeeTrackValidator : AbstractValidator<EmployeeTrackDto>
{
    public EmployeeTrackValidator()
    {
        RuleFor(x => x.TransactionTypeCode).NotEmpty().WithMessage(AdminCommRes.TransactionTypeRequired);
        RuleFor(x => x.TrackCode).NotEmpty().WithMessage(AdminCommRes.TrackRequired);
    }
}
