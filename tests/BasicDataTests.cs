/*
 * Runs create, read, update, search, list and delete through each basic-data controller of the
 * AdminComm module and checks the message each one gives for a bad record. Most controllers have
 * the same shape and go through Crud, which takes the route, the list action and delegates that
 * build a DTO from a name and read back its name and id. Authorities differ, with their list at
 * the route root and a location on the search, and are driven by hand. Rows are found again by
 * names from TestDb.Unique rather than by ids taken from the post answers.
 */
using System.Net;
using System.Net.Http.Json;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;

namespace TelleTor.Tests;

/// <summary>
/// Shares the "api" collection, and with it the ApiFactory fixture, with the access tests, so the
/// two classes never run at the same time.
/// </summary>
[Collection("api")]
public class BasicDataTests(ApiFactory factory)
{
    readonly HttpClient client = factory.Caller();

    /// <summary>
    /// One CRUD round through a basic-data controller: two created, read by id, one renamed, both
    /// found by the paged search and the list, the other deleted and no longer read.
    /// </summary>
    async Task<(T first, T second)> Crud<T>(string route, string list, Func<string, T> make, Func<T, string> nameOf, Func<T, int?> idOf, bool delete = true)
    {
        // Each name must match exactly one row in the list read below, since Single throws on none
        // or several.
        string name1 = TestDb.Unique("A"), name2 = TestDb.Unique("B");
        // The post answers are only checked with Ok; the new ids are looked up by name in the full
        // list instead.
        await client.PostAsJsonAsync(route, make(name1)).Ok();
        await client.PostAsJsonAsync(route, make(name2)).Ok();
        var all = await (await client.GetAsync($"{route}/{list}")).Read<List<T>>();
        // idOf gives int?, so a listed row without an id makes .Value throw.
        int id1 = idOf(all.Single(p => nameOf(p) == name1)).Value, id2 = idOf(all.Single(p => nameOf(p) == name2)).Value;

        Assert.Equal(name1, nameOf(await (await client.GetAsync($"{route}/{id1}")).Read<T>()));
        string renamed = TestDb.Unique("C");
        // The body is a fresh DTO from make whose own id is unset or, for statuses, a new random
        // code, so the read-back below shows that the id in the route picks the row that is
        // renamed.
        await client.PutAsJsonAsync($"{route}/{id1}", make(renamed)).Ok();
        var first = await (await client.GetAsync($"{route}/{id1}")).Read<T>();
        Assert.Equal(renamed, nameOf(first));

        // A page of 1000 is asked for so that both new rows can be found on the first page.
        var page = await (await client.PostAsJsonAsync($"{route}/GetAllSearch", new PagingRequest { PageSize = 1000 })).Read<PagingResult<T>>();
        Assert.Contains(page.Items, p => idOf(p) == id1);
        Assert.Contains(page.Items, p => idOf(p) == id2);
        // second is the row as listed before any delete, while first was read again after the
        // rename.
        var second = all.Single(p => idOf(p) == id2);
        if (delete)
        {
            await client.DeleteAsync($"{route}/{id2}").Ok();
            var gone = await client.GetAsync($"{route}/{id2}");
            Assert.Equal(HttpStatusCode.BadRequest, gone.StatusCode);
            Assert.Contains("Data Does Not Exist", await gone.Content.ReadAsStringAsync());
        }
        return (first, second);
    }


    /// <summary>J1: authorities; the DTO carries location, kind and level; an inactive one stays inactive; a duplicate Arabic name is refused.</summary>
    [Fact]
    public async Task Authorities_Crud()
    {
        // The serial is the last six characters of the name, so each name gets its own serial, and
        // a name shorter than six characters would make the range throw
        // ArgumentOutOfRangeException. The Arabic name carries a prefix to differ from Name, and
        // IsActive is false so the read-back can show an inactive authority stays inactive.
        AuthorityDto Make(string name) => new() { AuthoritySerial = name[^6..], Name = name, Arabic_Name = "ع " + name, ShortName = "S", LocationCode = 1, AuthorityKind = 3, AuthorityLevel = 2, IsActive = false };
        var route = "/api/Authority";
        string name1 = TestDb.Unique("A"), name2 = TestDb.Unique("B");
        await client.PostAsJsonAsync(route, Make(name1)).Ok();
        await client.PostAsJsonAsync(route, Make(name2)).Ok();
        // Authorities list at the route root rather than through a named list action, one reason
        // this test does not go through Crud.
        var all = await (await client.GetAsync(route)).Read<List<AuthorityDto>>();
        var first = all.Single(p => p.Name == name1);
        var read = await (await client.GetAsync($"{route}/{first.AuthorityCode}")).Read<AuthorityDto>();
        // The cast makes the expected level a byte?, matching the level as read, so the two tuples
        // have the same type and compare field by field.
        Assert.Equal((1, 3, (byte?)2, false), (read.LocationCode, read.AuthorityKind, read.AuthorityLevel, read.IsActive));

        // The rename is made on the DTO as read, so location, kind and level go back unchanged
        // with the new name.
        read.Name = TestDb.Unique("C");
        await client.PutAsJsonAsync($"{route}/{first.AuthorityCode}", read).Ok();
        Assert.Equal(read.Name, (await (await client.GetAsync($"{route}/{first.AuthorityCode}")).Read<AuthorityDto>()).Name);
        // The search takes the location as a query parameter next to the paging body.
        var page = await (await client.PostAsJsonAsync($"{route}/GetAllSearch?locationCode=1", new PagingRequest { PageSize = 1000 })).Read<PagingResult<AuthorityDto>>();
        Assert.Contains(page.Items, p => p.Name == name2);

        // Must come before name2's row is deleted below, because the duplicate check needs that
        // row still present; the expected message names the Arabic name.
        await client.PostAsJsonAsync(route, Make(name2)).Rejected("This Arabic_Name is already exist");
        int second = all.Single(p => p.Name == name2).AuthorityCode.Value;
        await client.DeleteAsync($"{route}/{second}").Ok();
        // The deleted authority reads back as 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"{route}/{second}")).StatusCode);
    }

    /// <summary>J5: priority degrees; a zero duration is refused by the validator.</summary>
    [Fact]
    public async Task PriorityDegrees_Crud()
    {
        // Every field is filled with a nonzero Duration, and this record passes in Crud.
        PriorityDegreeDto Make(string name) => new()
        {
            Name = name, Arabic_Name = name, Duration = 2, DurationType = 1, DegreeColor = "#f00", TransactionReminderTime = 1, ReminderTimeDurationType = 2,
            ReminderTimeDuration = 4, ReminderTypeRepeat = 2, ReminderDurationRepeat = 1, CalculationOfReminderDuration = 0
        };
        await Crud("/api/PriorityDegree", "GetPriorityDegreeList", Make, p => p.Name, p => p.PriorityDegreeCode);
        var bad = Make(TestDb.Unique("D"));
        // bad differs from the accepted records only in Duration, so the refusal is down to the
        // zero.
        bad.Duration = 0;
        await client.PostAsJsonAsync("/api/PriorityDegree", bad).Rejected("Duration");
    }

    /// <summary>J6: transaction types; an empty name is refused.</summary>
    [Fact]
    public async Task TransactionTypes_Crud()
    {
        TransactionTypeDto Make(string name) => new() { Name = name, Arabic_Name = name, IsTrackRequired = true };
        await Crud("/api/TransactionType", "GetTransactionTypesList", Make, p => p.Name, p => p.TransactionTypeCode);
        // Make("") leaves both Name and Arabic_Name empty, and the expected message is the one for
        // Name.
        await client.PostAsJsonAsync("/api/TransactionType", Make("")).Rejected("Name required");
    }

    /// <summary>J7: transaction categories; an empty Arabic name is refused.</summary>
    [Fact]
    public async Task TransactionCategories_Crud()
    {
        TransactionCategoryDto Make(string name) => new() { Name = name, Arabic_Name = name };
        await Crud("/api/TransactionCategory", "GetTransactionCategoriesList", Make, p => p.Name, p => p.TransactionCategoryCode);
        // Name is filled, so the Arabic name is the only empty field.
        await client.PostAsJsonAsync("/api/TransactionCategory", new TransactionCategoryDto { Name = "x", Arabic_Name = "" }).Rejected("Arabic_Name required");
    }

    /// <summary>J8: transaction statuses (no delete); the filtered list leaves out codes 1 and 2; a missing id is refused.</summary>
    [Fact]
    public async Task TransactionStatuses_Maintain()
    {
        // The code is set in the body here, drawn from 1000 to 999,999 (Random.Next excludes the
        // upper bound), which keeps it clear of codes 1, 2 and 5 checked below.
        TransactionStatusDto Make(string name) => new() { TransactionStatusCode = Random.Shared.Next(1000, 1_000_000), Name = name, Arabic_Name = name, StatusColor = "#999", IsVisible = true };
        // With delete off, Crud stops after the search and returns the second status as listed.
        await Crud("/api/TransactionStatus", "GetTransactionStatusList", Make, p => p.Name, p => p.TransactionStatusCode, delete: false);
        var filtered = await (await client.GetAsync("/api/TransactionStatus/GetTransactionStatusesFilterd")).Read<List<TransactionStatusDto>>();
        // Codes 1 and 2 must be left out of the filtered list while 5 stays in, so status 5 has to
        // exist in the test data.
        Assert.DoesNotContain(filtered, p => p.TransactionStatusCode is 1 or 2);
        Assert.Contains(filtered, p => p.TransactionStatusCode == 5);
        await client.GetAsync("/api/TransactionStatus/999999").Rejected("Data Does Not Exist");
    }

    /// <summary>J9: decision types; a serial already used is refused.</summary>
    [Fact]
    public async Task DecisionTypes_Crud()
    {
        DecisionTypeDto Make(string name) => new() { DecisionTypeSerial = name[^8..], Name = name, Arabic_Name = "ع " + name };
        // first comes back after the rename, so its serial is the last eight characters of the
        // renamed name, the serial now stored; the copy below reuses it under a new name.
        var (first, _) = await Crud("/api/AcDecisionType", "GetAllList", Make, p => p.Name, p => p.DecisionTypeCode);
        var copy = Make(TestDb.Unique("E"));
        copy.DecisionTypeSerial = first.DecisionTypeSerial;
        await client.PostAsJsonAsync("/api/AcDecisionType", copy).Rejected("Serial already exist");
    }

    /// <summary>J10: action types; an empty name is refused.</summary>
    [Fact]
    public async Task ActionTypes_Crud()
    {
        ActionTypeDto Make(string name) => new() { Name = name, Arabic_Name = name, NeedReply = true };
        await Crud("/api/AcActionType", "GetActionTypesList", Make, p => p.Name, p => p.ActionTypeCode);
        // Both names are empty here too, and the expected message is again the one for Name.
        await client.PostAsJsonAsync("/api/AcActionType", Make("")).Rejected("Name required");
    }

    /// <summary>J16: the fixed lookup lists.</summary>
    [Fact]
    public async Task Lookups_Lists()
    {
        // The employee status list must include code 5 from the test data.
        var statuses = await (await client.GetAsync("/api/AdminCommCommon/GetEmpTransactionStatuses")).Read<List<TransactionStatusDto>>();
        Assert.Contains(statuses, p => p.TransactionStatusCode == 5);
        foreach (var lookup in new[] { "GetTransactionKinds", "GetExceededDurations", "GetReadingStatuses", "GetConfidentialityDegrees" })
        {
            // Each lookup is fetched with a client for culture "ar" and must hold at least two
            // entries, each with a LookupName; the lookup's name is the message if the check
            // fails.
            var items = await (await factory.Caller(culture: "ar").GetAsync($"/api/AdminCommCommon/{lookup}")).Read<List<LookupDto>>();
            Assert.True(items.Count >= 2 && items.All(p => !string.IsNullOrEmpty(p.LookupName)), lookup);
        }
    }
}
