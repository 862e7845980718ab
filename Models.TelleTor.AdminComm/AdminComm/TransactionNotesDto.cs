/*
 * Defines a note on a transaction, with its author, its creation date as both a DateTime and a
 * Hijri string, and its source page, plus a validator that requires only the note text.
 */
using Models.TelleTor.Resource;
using FluentValidation;

namespace Models.TelleTor.AdminComm;

public class TransactionNotesDto
{
    public int? TransactionNoteCode { get; set; }
    public int TransactionCode { get; set; }
    public string Note { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string CreationDateHijri { get; set; }
    public int SourcePage { get; set; }
}
public class TransactionNotesValidator : AbstractValidator<TransactionNotesDto>
{
    public TransactionNotesValidator()
    {
        // NotEmpty rejects a null, empty or blank note, and no length limit is applied.
        RuleFor(x => x.Note)
            .NotEmpty().WithMessage(AdminCommRes.CommentRequired);
    }
}
