/*
 * Priority degree records. The full form holds names in two languages, a duration with its type, a
 * colour and six nullable reminder settings. PriorityDegreeCustomDto keeps only the code and the
 * colour.
 */
namespace Models.TelleTor.AdminComm.BasicData;

public class PriorityDegreeDto
{
    public int? PriorityDegreeCode { get; set; }
    public string Name { get; set; }
    public string Arabic_Name { get; set; }
    public int Duration { get; set; }
    public byte DurationType { get; set; }
    public string DegreeColor { get; set; }
    public int? TransactionReminderTime { get; set; }
    public int? ReminderTimeDurationType { get; set; }
    public int? ReminderTimeDuration { get; set; }
    public int? ReminderTypeRepeat { get; set; }
    public int? ReminderDurationRepeat { get; set; }
    public int? CalculationOfReminderDuration { get; set; }
}

/// <summary>
/// Code-and-colour pair only; PriorityDegreeValidator does not apply to this type.
/// </summary>
public class PriorityDegreeCustomDto
{
    public int? PriorityDegreeCode { get; set; }
    public string DegreeColor { get; set; }
}
