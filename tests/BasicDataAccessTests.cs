/*
 * Drives the user-authority and authority-delegation endpoints over HTTP and checks each write by
 * reading it back through the API. Authorities are created through Seed and assigned through
 * Seed.AssignUser, while TestDb.Context reaches the database directly to clear or add rows the
 * scenario needs first. Both tests use fixed user codes 2, 3 and 4 and location codes 1 and 2, so
 * they depend on those rows existing in the test data and on the steps running in the order
 * written.
 */
using System.Net;
using System.Net.Http.Json;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;

namespace TelleTor.Tests;

/// <summary>
/// xUnit runs the classes of the "api" collection one at a time rather than in parallel, and the
/// ApiFactory they take must be that collection's fixture, so the running API and its database are
/// shared by all of them.
/// </summary>
[Collection("api")]
public class BasicDataAccessTests(ApiFactory factory)
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own client
    /// from factory.Caller.
    /// </summary>
    readonly HttpClient client = factory.Caller();


    /// <summary>J4: users assigned to authorities; the first at a location must be the default, whatever the caller's location; the default cannot be deleted; the user pickers list the location's users.</summary>
    [Fact]
    public async Task UsersAssignedToAuthorities()
    {
        // Authorities a and b are seeded without a location argument, while c and d below are
        // placed at location 2.
        int a = await Seed.Authority(client), b = await Seed.Authority(client);
        using (var context = TestDb.Context())
        {
            // Flags every assignment of user 3 as deleted and saves, so rows left by earlier runs
            // or other tests do not count and the non-default assignment below really is the
            // first; the test relies on the API ignoring rows with IsDeleted set.
            context.SecurityUserAuthorities.Where(p => p.SecurityUserCode == 3).ToList().ForEach(p => p.IsDeleted = true);
            context.SaveChanges();
        }
        // IsDefault is false on what is user 3's first assignment at location 1, which the API
        // must refuse with a message about the default authority.
        var first = new SecurityUserAuthorityDto { SecurityUserCode = 3, AuthorityCode = a, LocationCode = 1, IsDefault = false, StartDate = DateTime.Today };
        await client.PostAsJsonAsync("/api/UserAuthorities", first).Rejected("default authority");
        // User 3 gets a default (c) and a non-default (d) assignment at location 2, so the user
        // already holds a default elsewhere when the location-1 assignments below are made.
        int c = await Seed.Authority(client, location: 2), d = await Seed.Authority(client, location: 2);
        await Seed.AssignUser(client, 3, c, location: 2);
        await Seed.AssignUser(client, 3, d, isDefault: false, location: 2);

        // Made without isDefault: false; the later refusal to delete it shows it became the
        // default at location 1, and only after it is b accepted as non-default.
        int assignment = await Seed.AssignUser(client, 3, a);
        int other = await Seed.AssignUser(client, 3, b, isDefault: false);
        // IsDefault is nullable in the DTO, so .Value throws if the API leaves it out.
        var read = await (await client.GetAsync($"/api/UserAuthorities/{other}")).Read<SecurityUserAuthorityDto>();
        Assert.Equal((3, b, false), (read.SecurityUserCode, read.AuthorityCode, read.IsDefault.Value));
        // Only EndDate changes and the rest of the DTO goes back as read; the second GET confirms
        // that the date two months from today was stored.
        read.EndDate = DateTime.Today.AddMonths(2);
        await client.PutAsJsonAsync($"/api/UserAuthorities/{other}", read).Ok();
        Assert.Equal(DateTime.Today.AddMonths(2), (await (await client.GetAsync($"/api/UserAuthorities/{other}")).Read<SecurityUserAuthorityDto>()).EndDate);

        // Deleting the default assignment is refused, while the non-default one goes, after which
        // a search for user 3 with authority b finds nothing.
        await client.DeleteAsync($"/api/UserAuthorities/{assignment}").Rejected("default");
        await client.DeleteAsync($"/api/UserAuthorities/{other}").Ok();
        var page = await (await client.PostAsJsonAsync("/api/UserAuthorities/GetAllSearch", new UserAuthoritiesSearchDto { SrcUserCode = 3, SrcAuthorityCode = b })).Read<PagingResult<SecurityUserAuthorityDto>>();
        Assert.Empty(page.Items);

        using (var context = TestDb.Context())
        {
            // Links user 2 to location 1 only when the link is missing, so reruns against the same
            // database do not add the row twice.
            if (!context.SecurityUserLocations.Any(p => p.SecurityUserCode == 2 && p.LocationCode == 1))
            {
                context.SecurityUserLocations.Add(new DAL.TelleTor.Entities.AdminComm.BasicData.SecurityUserLocation { SecurityUserCode = 2, LocationCode = 1 });
                context.SaveChanges();
            }
        }
        // The query key is lowercase here and camel case on the next calls; ASP.NET Core binds
        // query keys regardless of case, so both reach the same parameter.
        var users = await (await client.GetAsync("/api/UserAuthorities/GetSecurityUserByLocation?locationcode=1")).Read<List<SecurityUserDto>>();
        Assert.Contains(users, p => p.SecurityUserCode == 2);
        var one = await (await client.GetAsync("/api/UserAuthorities/GetSecurityUserByLocationByFilter?locationCode=1&securityUserCode=2")).Read<List<SecurityUserDto>>();
        Assert.Equal(2, one.Single().SecurityUserCode);
        // User 2 must not be linked to location 2 in the test data, or this list would not be
        // empty.
        Assert.Empty(await (await client.GetAsync("/api/UserAuthorities/GetSecurityUserByLocationByFilter?locationCode=2&securityUserCode=2")).Read<List<SecurityUserDto>>());
    }

    /// <summary>J2 and J3: pick-lists of a location and of a user, a delegation for today adding the delegated authority; an overlapping delegation is refused.</summary>
    [Fact]
    public async Task AuthorityPickListsAndDelegation()
    {
        // own and delegated are seeded without a location and other at location 2; the pick-list
        // checks below expect own at location 1 and other only at location 2.
        int own = await Seed.Authority(client), delegated = await Seed.Authority(client), other = await Seed.Authority(client, location: 2);
        // User 4 holds own, the authority that will delegate.
        await Seed.AssignUser(client, 4, own);
        Assert.Contains(await (await client.GetAsync("/api/Authority/GetAuthorityByLoactionCode/1")).Read<List<AuthorityDto>>(), p => p.AuthorityCode == own);
        // Two controllers serve the same pick-list and each takes the location codes in the body,
        // here only 2, so other must appear and own must not.
        foreach (var route in new[] { "/api/Authority/GetAuthoritiesUserLocations", "/api/UserAuthorities/GetAuthoritiesUserLocations" })
        {
            var list = await (await client.PostAsJsonAsync(route, new List<int> { 2 })).Read<List<AuthorityDto>>();
            Assert.Contains(list, p => p.AuthorityCode == other);
            Assert.DoesNotContain(list, p => p.AuthorityCode == own);
        }
        Assert.Contains(await (await client.GetAsync("/api/Authority/GetAuthoritiesByLocationOther/1")).Read<List<AuthorityDto>>(), p => p.AuthorityCode == own);

        // FromDate is today minus one day and ToDate today plus two, so today lies inside the span
        // and the delegation counts when user 4's authorities are read below.
        var delegation = new AuthorityDelegationDto { AuthorityCode = delegated, DelegatorAuthorityCode = own, FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today.AddDays(2), RowStatusCode = 1 };
        await client.PostAsJsonAsync("/api/AcAuthorityDelegation", delegation).Ok();
        // The very same delegation posted a second time overlaps the first and is refused with the
        // message given.
        await client.PostAsJsonAsync("/api/AcAuthorityDelegation", delegation).Rejected("Delegation for this authority exist");
        // Since own is the delegator, user 4's authorities at location 1 list own without
        // IsDelegate and delegated with IsDelegate set.
        var mine = await (await client.GetAsync("/api/Authority/GetUserAuthorities?userCode=4&locationCode=1")).Read<List<AuthorityDto>>();
        Assert.Contains(mine, p => p.AuthorityCode == own && !p.IsDelegate);
        Assert.Contains(mine, p => p.AuthorityCode == delegated && p.IsDelegate);

        // Single holds because delegated was seeded fresh in this test and the duplicate post was
        // refused, leaving one delegation for it; DelegationCode is nullable, hence .Value.
        int code = (await (await client.PostAsJsonAsync("/api/AcAuthorityDelegation/GetAllSearch", new AuthorityDelegationSearchDto { SrcAuthority = delegated })).Read<PagingResult<AuthorityDelegationDto>>()).Items.Single().DelegationCode.Value;
        var found = await (await client.GetAsync($"/api/AcAuthorityDelegation/{code}")).Read<AuthorityDelegationDto>();
        // Moves ToDate from two to three days ahead, and the GET after the put confirms the
        // change.
        found.ToDate = DateTime.Today.AddDays(3);
        await client.PutAsJsonAsync($"/api/AcAuthorityDelegation/{found.DelegationCode}", found).Ok();
        Assert.Equal(DateTime.Today.AddDays(3), (await (await client.GetAsync($"/api/AcAuthorityDelegation/{found.DelegationCode}")).Read<AuthorityDelegationDto>()).ToDate);
        // The general delegation list served by AdminCommCommon must also carry it.
        Assert.Contains(await (await client.GetAsync("/api/AdminCommCommon/GetAuthorityDelegation")).Read<List<AuthorityDelegationDto>>(), p => p.DelegationCode == found.DelegationCode);
        await client.DeleteAsync($"/api/AcAuthorityDelegation/{found.DelegationCode}").Ok();
        // Once the delegation is deleted, user 4 no longer gets the delegated authority at
        // location 1.
        Assert.DoesNotContain(await (await client.GetAsync("/api/Authority/GetUserAuthorities?userCode=4&locationCode=1")).Read<List<AuthorityDto>>(), p => p.AuthorityCode == delegated);
    }
}
