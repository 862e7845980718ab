/*
 * Checks PriorityDegreeValidator against a fully filled PriorityDegreeDto, then against a copy
 * with an empty name.
 */
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using Xunit;

namespace TelleTor.Tests;

public class ValidatorTests
{
    /// <summary>
    /// Returns a new object each call, so editing one leaves the valid baseline untouched.
    /// </summary>
    static PriorityDegreeDto Good() => new PriorityDegreeDto
    {
        Name = "Urgent", Arabic_Name = "عاجل", Duration = 2, DurationType = 1, DegreeColor = "#f00",
        TransactionReminderTime = 1, ReminderTimeDurationType = 1, ReminderTimeDuration = 1,
        ReminderTypeRepeat = 1, ReminderDurationRepeat = 1, CalculationOfReminderDuration = 1
    };

    [Fact]
    public void PriorityDegreeValidator_RejectsEmptyName_WithResourceMessage_AndAcceptsGoodOne()
    {
        var validator = new PriorityDegreeValidator();
        Assert.True(validator.Validate(Good()).IsValid);

        var bad = Good();
        bad.Name = "";
        var result = validator.Validate(bad);
        Assert.False(result.IsValid);
        // Pins the resource text so a reworded message fails here too.
        Assert.Equal("Name required", AdminCommRes.NameRequired);
        Assert.Contains(result.Errors, e => e.PropertyName == "Name" && e.ErrorMessage == AdminCommRes.NameRequired);
    }
}
