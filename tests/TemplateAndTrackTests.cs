/*
 * Runs basic-data features over HTTP: tracks and their steps, tracks given to employees, content
 * templates with their grants, and a user's correspondence privileges. Each test builds its own
 * types, tracks, templates and authorities through Seed, SeedMore or direct posts, so list checks
 * only see rows made here. Refusals are checked with Rejected, given a piece of the expected
 * message. Some checks call as user 4 to see the grants from that user's side.
 */
using System.Net;
using System.Net.Http.Json;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;

namespace TelleTor.Tests;

[Collection("api")]
public class TemplateAndTrackTests(ApiFactory factory)
{
    /// <summary>
    /// Caller() with no argument is the default client used for every call except the ones made as
    /// user 4.
    /// </summary>
    readonly HttpClient client = factory.Caller();


    /// <summary>J11: tracks with their steps; an edit replaces the steps; a track given to an employee cannot be deleted.</summary>
    [Fact]
    public async Task Tracks_Crud()
    {
        int type = await SeedMore.TransactionType(client);
        // Two tracks on one fresh type, so a search by that type must return exactly these two.
        int track = await SeedMore.Track(client, type), other = await SeedMore.Track(client, type);
        var read = await (await client.GetAsync($"/api/AcTrack/{track}")).Read<AC_TrackDto>();
        // Steps are ordered by StepNumber because the order they come back in is not checked.
        Assert.Equal(new[] { (1, 2), (2, 3) }, read.AC_TrackDetail.OrderBy(p => p.StepNumber).Select(p => (p.StepNumber, p.UserTypeCode)));
        // Sending one step in place of two shows that an edit replaces the steps rather than
        // adding to them.
        read.AC_TrackDetail = [new TrackDetailDto { StepNumber = 1, UserTypeCode = 4 }];
        await client.PutAsJsonAsync($"/api/AcTrack/{track}", read).Ok();
        Assert.Equal(4, (await (await client.GetAsync($"/api/AcTrack/GetTrackById/{track}")).Read<AC_TrackDto>()).AC_TrackDetail.Single().UserTypeCode);
        var page = await (await client.PostAsJsonAsync($"/api/AcTrack/GetAllSearch?TransactionTypeCode={type}", new PagingRequest())).Read<PagingResult<AC_TrackDto>>();
        // Both sides are sorted because the page's order is not checked.
        Assert.Equal(new[] { track, other }.Order(), page.Items.Select(p => p.TrackCode.Value).Order());

        // Giving the track to employee 2 is what blocks its deletion next; the refusal message
        // must contain "Track".
        await client.PostAsJsonAsync("/api/AcEmployeeTrack", new AcEmployeeTrackSaveDto { IsAdd = false, EmployeeTrack = [new EmployeeTrackDto { EmployeeCode = 2, TransactionTypeCode = type, TrackCode = track }] }).Ok();
        await client.DeleteAsync($"/api/AcTrack/{track}").Rejected("Track");
        await client.DeleteAsync($"/api/AcTrack/{other}").Ok();
        Assert.DoesNotContain(await (await client.GetAsync("/api/AcTrack/GetAcTrackList")).Read<List<AC_TrackDto>>(), p => p.TrackCode == other);
    }

    /// <summary>J12: tracks per employee and transaction type; adding for an employee who has rows is refused; "no route" for every type is refused.</summary>
    [Fact]
    public async Task EmployeeTracks_Assign()
    {
        int type = await SeedMore.TransactionType(client), type2 = await SeedMore.TransactionType(client);
        int track = await SeedMore.Track(client, type);
        // TrackCode -1 means "no route" for that type and is stored as a null track, which is
        // checked below.
        var save = new AcEmployeeTrackSaveDto { IsAdd = false, EmployeeTrack = [new EmployeeTrackDto { EmployeeCode = 3, TransactionTypeCode = type, TrackCode = track }, new EmployeeTrackDto { EmployeeCode = 3, TransactionTypeCode = type2, TrackCode = -1 }] };
        await client.PostAsJsonAsync("/api/AcEmployeeTrack", save).Ok();
        var rows = await (await client.GetAsync("/api/AcEmployeeTrack/GetByEmpId/3")).Read<List<EmployeeTrackDto>>();
        Assert.Contains(rows, p => p.TransactionTypeCode == type && p.TrackCode == track);
        Assert.Contains(rows, p => p.TransactionTypeCode == type2 && p.TrackCode == null);
        // This endpoint is a POST with its arguments in the query string and no body.
        Assert.Equal(track, (await (await client.PostAsync($"/api/AcEmployeeTrack/GetEmployeeTrack?employeeCode=3&transactionTypeCode={type}", null)).Read<EmployeeTrackDto>()).TrackCode);
        var page = await (await client.PostAsJsonAsync("/api/AcEmployeeTrack/GetAllSearch", new AcEmployeeTrackSearchDto { EmployeeCode = 3, TransactionTypeCode = type, IsSearch = true })).Read<PagingResult<EmployeeTrackDto>>();
        Assert.Contains(page.Items, p => p.TrackCode == track);

        // With IsAdd true, the same save is refused because employee 3 already has rows; an empty
        // fragment accepts any message.
        save.IsAdd = true;
        await client.PostAsJsonAsync("/api/AcEmployeeTrack", save).Rejected("");
        // Marking every type "no route" is refused with "Enter track".
        save.EmployeeTrack.ForEach(p => p.TrackCode = -1);
        await client.PostAsJsonAsync("/api/AcEmployeeTrack", save).Rejected("Enter track");
    }

    /// <summary>J13 and J14: content templates with one default per type, granted to a user and to a group; a second default is refused.</summary>
    [Fact]
    public async Task ContentTemplates_CrudAndGrants()
    {
        // Builds a template of type 119 whose Arabic_Name is the last 10 characters of its name.
        TransactionTemplateDto Make(string name, bool isDefault = false) => new() { Name = name, Arabic_Name = name[^10..], EmailTemplateTypeCode = 119, Body = "<p>To @Model.Authority: @Model.AuthorityContent</p>", IsDefault = isDefault };
        string name1 = TestDb.Unique("T"), name2 = TestDb.Unique("U");
        await client.PostAsJsonAsync("/api/TransactionTemplate", Make(name1)).Ok();
        await client.PostAsJsonAsync("/api/TransactionTemplate", Make(name2)).Ok();
        var page = await (await client.PostAsJsonAsync("/api/TransactionTemplate/GetAllSearch", new TransactionTemplateSearchDto { SrchEmailTemplateTypeCode = 119 })).Read<PagingResult<TransactionTemplateDto>>();
        // Both codes are looked up by their unique names on the one page.
        int t1 = page.Items.Single(p => p.Name == name1).TransactionTemplateCode.Value, t2 = page.Items.Single(p => p.Name == name2).TransactionTemplateCode.Value;
        var read = await (await client.GetAsync($"/api/TransactionTemplate/{t1}")).Read<TransactionTemplateDto>();
        Assert.Equal("<p>To @Model.Authority: @Model.AuthorityContent</p>", read.Body);
        read.Body = "<p>@Model.AuthorityContent</p>";
        await client.PutAsJsonAsync($"/api/TransactionTemplate/{t1}", read).Ok();
        // The edit is read back through the detail endpoint, not the one it was saved through.
        Assert.Equal(read.Body, (await (await client.GetAsync($"/api/TransactionTemplate/GetTemplateDetail/{t1}")).Read<TransactionTemplateDto>()).Body);
        Assert.Contains(await (await client.PostAsync("/api/TransactionTemplate/GetTransactionTemplateList", null)).Read<List<TransactionTemplateDto>>(), p => p.TransactionTemplateCode == t2);

        // The grant to user 2 in group 1 names only t1, so t1 comes back selected and t2 not.
        await client.PostAsJsonAsync("/api/UserAdminTemplatePrivilege/SaveUserAdminTemplatePrivilege",
            new UserAdminTemplatePrivilegeSearchDto { GroupId = 1, UserId = 2, UserEmailTemplateLst = [new SecurityUserTemplateDto { TransactionTemplateCode = t1, EmailTemplateTypeCode = 119 }] }).Ok();
        var replies = await (await client.GetAsync("/api/UserAdminTemplatePrivilege/GetUserReplayContent?groupId=1&userId=2")).Read<List<SecurityUserTemplateDto>>();
        Assert.Contains(replies, p => p.TransactionTemplateCode == t1 && p.IsSelected);
        Assert.Contains(replies, p => p.TransactionTemplateCode == t2 && !p.IsSelected);
        var granted = await (await client.GetAsync("/api/UserAdminTemplatePrivilege/GetEmailTemplateByTypeAndUserPrivilege?emailTemplateTypeCode=119&userCode=2")).Read<List<TransactionTemplateDto>>();
        Assert.Contains(granted, p => p.TransactionTemplateCode == t1);
        // Without the type filter, the granted template is still returned.
        Assert.Contains(await (await client.GetAsync("/api/UserAdminTemplatePrivilege/GetEmailTemplateByTypeAndUserPrivilege?userCode=2")).Read<List<TransactionTemplateDto>>(), p => p.TransactionTemplateCode == t1);
        // The second grant path gives t2 to user 3 directly with IsSelected.
        await client.PostAsJsonAsync("/api/TransactionTemplate/SaveUserTemplatePrivilege", new List<SecurityUserTemplateDto> { new() { SecurityUserCode = 3, TransactionTemplateCode = t2, EmailTemplateTypeCode = 119, IsSelected = true } }).Ok();
        Assert.Contains(await (await client.GetAsync($"/api/TransactionTemplate/GetSecurityUserListByTemplateCode?transactionTemplateCode={t2}&emailTemplateTypeCode=119")).Read<List<SecurityUserTemplateDto>>(), p => p.SecurityUserCode == 3);
        using (var context = TestDb.Context())
            Assert.Equal(1, AuditTests.Audited("AC_SecurityUserTemplate", "Added", $"{{\"SecurityUserTemplateCode\":{context.AcSecurityUserTemplates.Single(p => p.TransactionTemplateCode == t2).SecurityUserTemplateCode}}}", 1));

        await client.DeleteAsync($"/api/TransactionTemplate/{t2}").ContinueWith(_ => { });
        await client.PostAsJsonAsync("/api/TransactionTemplate", Make(TestDb.Unique("D"), true));
        // A second default template of the same type is refused with a message containing
        // "default".
        await client.PostAsJsonAsync("/api/TransactionTemplate", Make(TestDb.Unique("E"), true)).Rejected("default");
    }

    /// <summary>J15: correspondence privileges of a user: levels, transaction types and export authorities at a location.</summary>
    [Fact]
    public async Task CorrespondencePrivileges_Granted()
    {
        int type = await SeedMore.TransactionType(client);
        int authority = await Seed.Authority(client);
        // User 4 is made the default user of a fresh authority at location 1.
        await Seed.AssignUser(client, 4, authority, isDefault: true);
        // Group 2, user 4, location 1, with one level, the fresh transaction type and the fresh
        // authority as export authority.
        var save = new UserAdminCommPrivilegeSearchDto
        {
            GroupId = 2, UserId = 4, LocationCode = 1, UserLevelLst = [new SecurityUserLevelDto { UserTypeCode = 16 }],
            UserTransTypeLst = [new SecurityUserTransTypeDto { TransactionTypeCode = type }], UserExportAuthorityLst = [new SecurityUserExportAuthorityDto { AuthorityCode = authority }]
        };
        await client.PostAsJsonAsync("/api/UserAdminCommPrivilege", save).Ok();
        Assert.Contains(await (await client.GetAsync("/api/UserAdminCommPrivilege/GetUserTypeLevel?groupId=2&userId=4")).Read<List<SecurityUserLevelDto>>(), p => p.UserTypeCode == 16 && p.IsSelected);
        Assert.Contains(await (await client.GetAsync("/api/UserAdminCommPrivilege/GetUserTransType?groupId=2&userId=4")).Read<List<SecurityUserTransTypeDto>>(), p => p.TransactionTypeCode == type && p.IsSelected);
        Assert.Contains(await (await client.GetAsync("/api/UserAdminCommPrivilege/GetUserExportAuthority?groupId=2&userId=4&locationCode=1")).Read<List<SecurityUserExportAuthorityDto>>(), p => p.AuthorityCode == authority && p.IsSelected);
        // Called as user 4 with no user in the query, these endpoints return the grants for the
        // user who is calling.
        Assert.Contains(await (await factory.Caller(4).GetAsync("/api/AdminCommCommon/GetUserTypeLevels")).Read<List<SecurityUserLevelDto>>(), p => p.UserTypeCode == 16);
        Assert.Contains(await (await factory.Caller(4).GetAsync("/api/TransactionFeature/GetUserExportAuthorities?locationCode=1")).Read<List<Models.TelleTor.AdminComm.TransAuthorityCustomForFeatureDto>>(), p => p.AuthorityCode == authority);
    }
}
