/*
 * Runs three flows end to end over HTTP: private transaction notes, the archive search, and the
 * life of a decision from draft to final to deletion. Each test opens a Desk with the ac client to
 * get a fresh transaction and its sender and recipient authority codes. It then acts through the
 * ac and recipient clients. Results are checked in the responses and also directly in the database
 * through TestDb.Context(), in files under factory.Root, and in mail captured by factory.Mail. The
 * tests do no cleanup, so unique names, random serials and fresh desks keep rows from earlier runs
 * out of each assertion.
 */
using System.Net;
using System.Net.Http.Json;
using BLL.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;

namespace TelleTor.Tests;

/// <summary>
/// Being in the xUnit "api" collection keeps these tests from running in parallel with the other
/// classes in it, which share the same factory, database and file root.
/// </summary>
[Collection("api")]
public class RecordTests(ApiFactory factory)
{
    /// <summary>
    /// Both clients come from the shared factory; ac is Caller(3) and recipient is Caller(2), and
    /// later checks on user codes 3 and 2 rely on that pairing.
    /// </summary>
    readonly HttpClient ac = factory.Caller(3), recipient = factory.Caller(2);

    /// <summary>J38: private notes: the author adds, reads, edits and lists them; another user does not see them; an empty note is refused.</summary>
    [Fact]
    public async Task PrivateNotes()
    {
        var desk = await Desk.Open(ac);
        // A freshly registered transaction means the note lists below can only hold notes made in
        // this test.
        int transaction = await desk.Registered(ac);
        // Both notes are posted by the recipient with CreatedBy 2, so that user is their author.
        foreach (var text in new[] { "call sender", "check file" })
            await recipient.PostAsJsonAsync("/api/TransactionNotes", new TransactionNotesDto { TransactionCode = transaction, Note = text, CreatedBy = 2, CreationDate = DateTime.Today, CreationDateHijri = "", SourcePage = 1 }).Ok();
        var mine = await (await recipient.GetAsync($"/api/TransactionNotes/GetAllByTransactionCode?transactionCode={transaction}")).Read<List<TransactionNotesDto>>();
        // The texts are sorted before comparing because the endpoint's order is not checked; the
        // expected array is already in sorted order.
        Assert.Equal(new[] { "call sender", "check file" }, mine.Select(p => p.Note).Order());
        // The same transaction queried by the ac client returns nothing, because notes are shown
        // only to their author.
        Assert.Empty(await (await ac.GetAsync($"/api/TransactionNotes/GetAllByTransactionCode?transactionCode={transaction}")).Read<List<TransactionNotesDto>>());

        // Either note would do, since only the one fetched here is edited.
        var note = await (await recipient.GetAsync($"/api/TransactionNotes/{mine[0].TransactionNoteCode}")).Read<TransactionNotesDto>();
        note.Note = "called";
        await recipient.PutAsJsonAsync($"/api/TransactionNotes/{note.TransactionNoteCode}", note).Ok();
        Assert.Equal("called", (await (await recipient.GetAsync($"/api/TransactionNotes/{note.TransactionNoteCode}")).Read<TransactionNotesDto>()).Note);
        // The fetched note is reused with empty text and posted as a new note, so the 400 can only
        // come from the empty Note.
        note.Note = "";
        Assert.Equal(HttpStatusCode.BadRequest, (await recipient.PostAsJsonAsync("/api/TransactionNotes", note)).StatusCode);
    }

    /// <summary>J39: last year's closed transactions are found in the archive by their authorities; this year's are not; no authority, no result.</summary>
    [Fact]
    public async Task ArchiveSearch()
    {
        var desk = await Desk.Open(ac);
        // Letter builds an outgoing letter that is already Closed, which the archive search needs.
        var old = desk.Letter(TransactionStatus.Closed);
        (old.TransactionDate, old.TransactionSerial, old.TransactionYear) = (DateTime.Today.AddYears(-1), 700000 + Random.Shared.Next(99999), (byte)(DateTime.Today.AddYears(-1).Year % 100));
        await ac.PostAsJsonAsync("/api/OutgoingTransaction/AddACOutgoingTransaction", old).Ok();
        // The stored letter is found again by its subject; current is a this-year transaction from
        // the same desk and serves as the negative case.
        int archived = Desk.Find(old.Subject).TransactionCode, current = await desk.Registered(ac);

        // Inbox builds a search scoped to the recipient authority; MyAuthoritiesIdz is the list of
        // authorities the search may see.
        var search = DeskExtensions.Inbox(desk.Recipient);
        var page = await (await recipient.PostAsJsonAsync("/api/TransactionArchive/GetArchivedTransactions", search)).Read<PagingResult<ArchivedTransactionDto>>();
        // Single passes only if last year's closed letter is the one hit, so this year's
        // transaction must be left out.
        Assert.Equal(archived, page.Items.Single().TransactionCode);
        // With no authorities at all, the same search must return no items.
        search.MyAuthoritiesIdz = [];
        Assert.Empty((await (await recipient.PostAsJsonAsync("/api/TransactionArchive/GetArchivedTransactions", search)).Read<PagingResult<ArchivedTransactionDto>>()).Items);
        // This check makes sure the two codes differ, so the Single check above really tells them
        // apart.
        Assert.NotEqual(archived, current);
    }

    /// <summary>J40 and J41: a draft decision is issued with its file, then made final with the next serial (notification to the receiving authority's users, mail); a repeated serial is refused; the search, locations and authorities list it; the receiver's read mark is kept; a deleted decision is gone.</summary>
    [Fact]
    public async Task Decisions()
    {
        var desk = await Desk.Open(ac);
        // The decision type gets a unique name; its DecisionTypeSerial is the name's last 8
        // characters.
        string typeName = TestDb.Unique("Decision");
        await ac.PostAsJsonAsync("/api/AcDecisionType", new DecisionTypeDto { DecisionTypeSerial = typeName[^8..], Name = typeName, Arabic_Name = "ع " + typeName }).Ok();
        // The new type's code is found again in the full list by its unique name.
        int type = (await (await ac.GetAsync("/api/AcDecisionType/GetAllList")).Read<List<DecisionTypeDto>>()).Single(p => p.Name == typeName).DecisionTypeCode.Value;
        // Two-digit year, used both in the serial query and in the decision number checked in the
        // mail.
        byte year = (byte)(DateTime.Today.Year % 100);
        // The draft is created at location 1 for the sender authority. It carries one file holding
        // the bytes of "rules", one receiving authority (the recipient) and one extra location
        // (2).
        var decision = new DecisionSaveDto
        {
            LocationCode = 1, AuthorityCode = desk.Sender, DecisionYear = year, DecisionTypeSerial = "ADM", DecisionTypeCode = type, DecisionDate = DateTime.Today, DecisionDateHijri = "1448/06/24",
            Subject = "Leave rules", CreatedBy = 1, CreationDate = DateTime.Today, CreationDateHijri = "", IsDraft = true, NotificationUrl = "/AdminComm/Decision",
            DecisionFiles = [new DecisionFileDto { FilePath = "rules.txt", Content = "rules"u8.ToArray() }], DecisionAuthorities = [new DecisionAuthoritySaveDto { AuthorityCode = desk.Recipient }], DecisionLocations = [new DecisionLocationSaveDto { LocationCode = 2 }],
        };
        await factory.Caller(1).PostAsJsonAsync("/api/Decision", decision).Ok();
        // Single works because the desk's sender authority is new, so this draft is its only
        // decision at location 1.
        var page = await (await factory.Caller(1).PostAsJsonAsync("/api/Decision/GetAllSearch", new DecisionSearch { MyAuthoritiesIdz = [desk.Sender], SrchLocationCode = 1 })).Read<PagingResult<DecisionDto>>();
        int code = page.Items.Single().DecisionCode.Value;
        // Decision files are stored under Decision/<code padded to seven digits>; for example,
        // code 42 gives folder "0000042".
        Assert.Equal("rules", File.ReadAllText(Path.Combine(factory.Root, "erp_DC", "Branch1", "AC", "Decision", code.ToString("0000000"), "rules.txt")));

        // The type is new and a draft takes no serial, so the next serial for this type, year and
        // location is "001" with three digits.
        string serial = await (await ac.GetAsync($"/api/Decision/GetNextDecisionSerial?decisionTypeCode={type}&decisionYear={year}&locationCode=1")).Content.ReadAsStringAsync();
        Assert.Equal("001", serial);
        (decision.DecisionCode, decision.IsDraft, decision.DecisionSerial) = (code, false, serial);
        // On update the file is sent by path and decision code only, without content.
        decision.DecisionFiles = [new DecisionFileDto { DecisionCode = code, FilePath = "rules.txt" }];
        // The child rows must carry the decision code on update.
        decision.DecisionAuthorities[0].DecisionCode = code;
        decision.DecisionLocations[0].DecisionCode = code;
        await factory.Caller(1).PutAsJsonAsync("/api/Decision", decision).Ok();
        // Making the decision final used serial 001, so the next one moves to "002".
        Assert.Equal("002", await (await ac.GetAsync($"/api/Decision/GetNextDecisionSerial?decisionTypeCode={type}&decisionYear={year}&locationCode=1")).Content.ReadAsStringAsync());
        // The mail body holds the composed number: location 1, type serial ADM, the two-digit
        // year, then serial 001.
        Assert.Contains($"1ADM{year}001", factory.Mail("badr@telletor.test", "Leave rules"));
        int notification;
        // Single requires exactly one notification user for the signed-decision notification of
        // this decision.
        using (var context = TestDb.Context())
            notification = context.NotificationUsers.Single(p => p.Notification.EntityCode == code && p.Notification.NotificationTypeCode == (int)SharedKernel.TelleTor.EmailTemplateCodes.AdminCommDecisionSignedCode).NotificationCode;
        // That one notified user is user 2, the receiving authority's user.
        using (var context = TestDb.Context())
            Assert.Equal(2, context.NotificationUsers.Single(p => p.NotificationCode == notification).UserCode);

        var copy = decision;
        copy.DecisionCode = null;
        // The copy keeps serial 001 for the same type, year and location, so posting it as a new
        // decision is refused with 400.
        var refused = await factory.Caller(1).PostAsJsonAsync("/api/Decision", copy);
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

        // Searching as the recipient authority at location 2 finds the decision through its
        // receiving authority and location rows.
        Assert.Contains((await (await recipient.PostAsJsonAsync("/api/Decision/GetAllSearch", new DecisionSearch { MyAuthoritiesIdz = [desk.Recipient], SrchLocationCode = 2 })).Read<PagingResult<DecisionDto>>()).Items, p => p.DecisionCode == code);
        Assert.Contains(await (await recipient.PostAsJsonAsync("/api/Decision/GetDecisionAuthorities", new DecisionCustomSearch { DecisionCode = code, UserLocations = [1] })).Read<List<DecisionAuthorityDto>>(), p => p.AuthorityCode == desk.Recipient);
        // Location 2 comes back marked IsSelected, while other locations in UserLocations may also
        // be listed.
        Assert.Contains(await (await recipient.PostAsJsonAsync("/api/Decision/GetDecisionLocations", new DecisionCustomSearch { DecisionCode = code, UserLocations = [1, 2] })).Read<List<DecisionLocationDto>>(), p => p.LocationCode == 2 && p.IsSelected);

        // Reading through this endpoint also marks the receiver's notification as read, which is
        // checked below.
        var read = await (await recipient.GetAsync($"/api/Decision/GetDecisionDetailAndMarkAsRead/{code}")).Read<DecisionDto>();
        Assert.Equal("Leave rules", read.Subject);
        Assert.Equal((DateTime.Today, "1448/06/24"), (read.DecisionDate, read.DecisionDateHijri));
        // The dates the API returns must equal those stored on the decision row.
        using (var context = TestDb.Context())
            Assert.Equal(context.AcDecisions.Where(p => p.DecisionCode == code).Select(p => new { p.DecisionDate, p.DecisionDateHijri }).Single(), new { read.DecisionDate, read.DecisionDateHijri });
        using (var context = TestDb.Context())
            Assert.True(context.NotificationUsers.Single(p => p.NotificationCode == notification).IsReaded);

        // The delete runs as Caller(1), the same client that created the decision.
        await factory.Caller(1).DeleteAsync($"/api/Decision/{code}").Ok();
        using (var context = TestDb.Context())
            Assert.False(context.AcDecisions.Any(p => p.DecisionCode == code));
    }
}
