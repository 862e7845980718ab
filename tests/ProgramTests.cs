/*
 * Drives the program over HTTP through the shared factory. The first test reads priority degrees
 * as an Arabic-culture caller, then checks the static ConnectionManager branch state for branch 1.
 * It then sends 24 concurrent requests from four users and checks that each answer reports its own
 * caller. The second test saves a priority degree, finds it in the list by its unique name, reads
 * it back by code, and then posts the same body with an empty name to get a 400.
 */
using System.Net;
using System.Net.Http.Json;
using DAL.TelleTor.ApplicationContext;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;

namespace TelleTor.Tests;

[Collection("api")]
public class ProgramTests(ApiFactory factory)
{
    /// <summary>N1: a request with the caller's headers migrates the branch database and answers; the branch and its settings are loaded for the flow that names them; concurrent requests each keep their own caller.</summary>
    [Fact]
    public async Task Request_LoadsBranchAndSettings_AndAnswers()
    {
        var list = await (await factory.Caller(culture: "ar").GetAsync("/api/PriorityDegree/GetPriorityDegreeList")).Read<List<PriorityDegreeDto>>();

        Assert.Contains(list, p => p.PriorityDegreeCode == 3);
        (ConnectionManager.dbClientServer, ConnectionManager.BranchId) = ("127.0.0.1", 1);
        // The context is created only after the static server and branch are set, and the Branch
        // and CountryCode assertions below come after it.
        TestDb.Context().Dispose();
        Assert.Equal("Branch1", ConnectionManager.Branch.DCenterFolderName);
        Assert.Contains(ConnectionManager.Branch.BranchAppSettings, s => s.KeySetting == "CountryCode");
        Assert.Equal("SA", ConnectionManager.CountryCode);

        // The value i % 4 + 1 cycles through users 1 to 4, so the 24 requests give six per user;
        // for example, i = 5 gives user 2. Each result keeps the user that sent it.
        var answers = await Task.WhenAll(Enumerable.Range(0, 24).Select(async i => (user: i % 4 + 1, answer: await (await factory.Caller(i % 4 + 1).GetAsync("/api/OutgoingTransaction/GetPrepareToSave?locationCode=1")).Read<TransactionPrepareSaveDto>())));
        // If an answer carried a CreatedBy from another concurrent caller, this assertion would
        // fail.
        Assert.All(answers, p => Assert.Equal(p.user, p.answer.TransactionGetByIdDto.CreatedBy));
    }

    /// <summary>J5 through the program: a priority degree is saved and read back; a body the validator rejects answers 400.</summary>
    [Fact]
    public async Task PriorityDegree_SavedAndReadBack_InvalidBodyAnswers400()
    {
        var client = factory.Caller();
        var degree = new PriorityDegreeDto
        {
            Name = TestDb.Unique("Urgent"), Arabic_Name = TestDb.Unique("عاجل"), Duration = 2, DurationType = 1, DegreeColor = "#f00",
            TransactionReminderTime = 1, ReminderTimeDurationType = 1, ReminderTimeDuration = 1, ReminderTypeRepeat = 1, ReminderDurationRepeat = 1, CalculationOfReminderDuration = 1
        };
        await client.PostAsJsonAsync("/api/PriorityDegree", degree).Ok();
        // Single locates the degree by its unique name, so the test fails if that name is missing
        // or appears twice.
        var saved = (await (await client.GetAsync("/api/PriorityDegree/GetPriorityDegreeList")).Read<List<PriorityDegreeDto>>()).Single(p => p.Name == degree.Name);
        var read = await (await client.GetAsync($"/api/PriorityDegree/{saved.PriorityDegreeCode}")).Read<PriorityDegreeDto>();
        Assert.Equal(degree.Arabic_Name, read.Arabic_Name);
        Assert.Equal("#f00", read.DegreeColor);

        // The saved body is reused with only Name emptied, so the 400 and its "Name required" text
        // come from the name alone.
        degree.Name = "";
        var bad = await client.PostAsJsonAsync("/api/PriorityDegree", degree);
        Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
        Assert.Contains("Name required", await bad.Content.ReadAsStringAsync());
    }
}
