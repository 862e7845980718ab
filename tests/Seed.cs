/*
 * Creates the rows tests need through the program's own endpoints and returns each new row's code.
 * Each helper posts a DTO, then lists or searches and picks the new row out. It finds the row by a
 * unique name from TestDb.Unique, or by a user and authority pair. Single throws if the row is
 * missing or matched twice, so a repeated name or pair makes the helper fail rather than return
 * the wrong code.
 */
using System.Net.Http.Json;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm.BasicData;

namespace TelleTor.Tests;

/// <summary>Rows a job needs, made through the program's own endpoints.</summary>
public static class Seed
{
    /// <summary>
    /// Kind and location default to 3 and 1; name defaults to a unique one.
    /// </summary>
    public static async Task<int> Authority(HttpClient client, byte kind = 3, byte location = 1, string name = null)
    {
        name ??= TestDb.Unique("Authority");
        // Both serials come from the tail of the unique name (last 6 characters, and "X" plus the
        // last 5), so they differ between calls whenever those tails differ.
        var dto = new AuthorityDto { AuthoritySerial = name[^6..], ExternalAuthoritySerial = "X" + name[^5..], Name = name, Arabic_Name = "ع " + name, ShortName = "S", LocationCode = location, AuthorityKind = kind, IsActive = true };
        await client.PostAsJsonAsync("/api/Authority", dto).Ok();
        // The search covers only the given location, where the new authority was created.
        var page = await (await client.PostAsJsonAsync($"/api/Authority/GetAllSearch?locationCode={location}", new PagingRequest())).Read<PagingResult<AuthorityDto>>();
        return page.Items.Single(p => p.Name == name).AuthorityCode.Value;
    }

    /// <summary>Assigns the user to the authority (as the user's default there) and returns the assignment's code.</summary>
    public static async Task<int> AssignUser(HttpClient client, int userCode, int authorityCode, bool isDefault = true, byte location = 1)
    {
        // The assignment runs from yesterday to a year ahead, so it is in force today.
        var dto = new SecurityUserAuthorityDto { SecurityUserCode = userCode, AuthorityCode = authorityCode, LocationCode = location, IsDefault = isDefault, StartDate = DateTime.Today.AddDays(-1), EndDate = DateTime.Today.AddYears(1) };
        await client.PostAsJsonAsync("/api/UserAuthorities", dto).Ok();
        var page = await (await client.PostAsJsonAsync("/api/UserAuthorities/GetAllSearch", new UserAuthoritiesSearchDto { SrcUserCode = userCode, SrcAuthorityCode = authorityCode })).Read<PagingResult<SecurityUserAuthorityDto>>();
        // Single requires this user and authority pair to have exactly one assignment; assigning
        // the same pair twice makes it throw.
        return page.Items.Single().SecurityUserAuthorityCode.Value;
    }
}

/// <summary>
/// Makes transaction types and tracks the same way: post, then find the new row by its unique name
/// in the full list.
/// </summary>
public static class SeedMore
{
    public static async Task<int> TransactionType(HttpClient client)
    {
        string name = TestDb.Unique("Type");
        // The type is created with IsTrackRequired set.
        await client.PostAsJsonAsync("/api/TransactionType", new TransactionTypeDto { Name = name, Arabic_Name = name, IsTrackRequired = true }).Ok();
        return (await (await client.GetAsync("/api/TransactionType/GetTransactionTypesList")).Read<List<TransactionTypeDto>>()).Single(p => p.Name == name).TransactionTypeCode.Value;
    }

    /// <summary>A two-step track (manager, then department manager) for the transaction type.</summary>
    public static async Task<int> Track(HttpClient client, int transactionType)
    {
        string name = TestDb.Unique("Track");
        // The steps are step 1 with user type 2 and step 2 with user type 3; Tracks_Crud checks
        // these exact pairs.
        var track = new AC_TrackDto { Name = name, Arabic_Name = name, TransactionTypeCode = transactionType, AC_TrackDetail = [new TrackDetailDto { StepNumber = 1, UserTypeCode = 2 }, new TrackDetailDto { StepNumber = 2, UserTypeCode = 3 }] };
        await client.PostAsJsonAsync("/api/AcTrack", track).Ok();
        return (await (await client.GetAsync("/api/AcTrack/GetAcTrackList")).Read<List<AC_TrackDto>>()).Single(p => p.Name == name).TrackCode.Value;
    }
}
