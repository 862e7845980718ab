/*
 * Covers the sender and AC-desk side of outgoing transactions through the API: composing, sending,
 * numbering, distributing, searching and deleting letters. Letters come from Desk.Letter with a
 * chosen status, and Desk.Find then looks up the saved row by its subject, so each letter's
 * subject must be unique. Saved files are checked on disk under factory.Root in a folder named by
 * the transaction code. Database effects and sent mail are checked after each request, through
 * TestDb contexts and factory.Mail.
 */
using System.Net;
using System.Net.Http.Json;
using BLL.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Xunit;

namespace TelleTor.Tests;

[Collection("api")]
public class OutgoingTests(ApiFactory factory)
{
    readonly HttpClient client = factory.Caller();

    /// <summary>
    /// The code is zero-padded to seven digits, so transaction 42 lives in folder "0000042".
    /// </summary>
    string TransactionFolder(int code) => Path.Combine(factory.Root, "erp_DC", "Branch1", "AC", "Trans", code.ToString("0000000"));

    /// <summary>J17: a draft is saved with its file, then sent: a history row, a notification and a mail to the AC desk's users.</summary>
    [Fact]
    public async Task ComposeSaveAndSend()
    {
        var desk = await Desk.Open(client);
        var letter = desk.Letter(TransactionStatus.Draft);
        await client.PostAsJsonAsync("/api/OutgoingTransaction", letter).Ok();
        var saved = Desk.Find(letter.Subject);
        // Saving the draft wrote its attached file with the content "letter".
        Assert.Equal("letter", File.ReadAllText(Path.Combine(TransactionFolder(saved.TransactionCode), "letter.txt")));

        (letter.TransactionCode, letter.CreationDate, letter.CreationDateHijri) = (saved.TransactionCode, saved.CreationDate, saved.CreationDateHijri);
        letter.TransactionStatusCode = TransactionStatus.Send;
        letter.TransactionAuthorities[0].TransactionCode = saved.TransactionCode;
        // The file list is replaced by the file already stored, named relative to the
        // transaction's folder.
        letter.TransactionFiles = [new TransactionFileDto { TransactionCode = saved.TransactionCode, FilePath = "letter.txt" }];
        Assert.True(await (await client.PutAsJsonAsync("/api/OutgoingTransaction", letter)).Read<bool>());

        using var context = TestDb.Context();
        // The includes load the history, recipient and location navigations so the assertions can
        // read them from a single query.
        var sent = context.AcTransactions.Include(p => p.TransactionHistories).Include(p => p.TransactionAuthorities).Include(p => p.AC_TransactionLocation).Single(p => p.TransactionCode == saved.TransactionCode);
        Assert.Equal(TransactionStatus.Send, sent.TransactionStatusCode);
        // Sending adds exactly one history row, exported from the AC desk, and one recipient row.
        Assert.Equal(desk.Ac, sent.TransactionHistories.Single().AuthorityExportCode);
        Assert.Equal(desk.Recipient, sent.TransactionAuthorities.Single().AuthorityCode);
        var notification = context.Notifications.Include(p => p.NotificationUsers).Single(p => p.EntityCode == saved.TransactionCode);
        Assert.Contains(notification.NotificationUsers, p => p.UserCode == 3);
        Assert.Equal((int)SharedKernel.TelleTor.EmailTemplateCodes.NewTransactionNotification, notification.NotificationTypeCode);
        // The mail to a desk user carries the template's subject, and its body includes the
        // letter's subject.
        Assert.Contains(letter.Subject, factory.Mail("dana@telletor.test", "New Transaction Notification"));

        await Seed.Authority(client, kind: AuthorityKind.Internal);
        var fromBranch = desk.Letter(TransactionStatus.Send);
        (fromBranch.IsMainLocation, fromBranch.CurrentUserLocationCode) = (false, 2);
        // A letter sent from location 2, with a location-2 authority put first among its
        // recipients; its history must record an internal authority at location 1 as the exporter.
        fromBranch.TransactionAuthorities.Insert(0, new TransactionAuthorityDto { AuthorityCode = await Seed.Authority(client, location: 2), NeedReply = true });
        await client.PostAsJsonAsync("/api/OutgoingTransaction", fromBranch).Ok();
        int branchLetter = Desk.Find(fromBranch.Subject).TransactionCode;
        // The context opened earlier is reused; the branch letter's rows are new, so this query
        // reads them from the database.
        int? export = context.TransactionHistories.Single(p => p.TransactionCode == branchLetter).AuthorityExportCode;
        Assert.Contains(context.AC_Authority.Where(p => p.AuthorityCode == export), p => p.AuthorityKind == AuthorityKind.Internal && p.LocationCode == 1);

        // An empty subject is refused with 400.
        letter.Subject = "";
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/OutgoingTransaction", letter)).StatusCode);
    }

    /// <summary>J18 and J20: the AC desk numbers an incoming letter and distributes it: a history per recipient, a notification and mail to the recipient's users; the serial cannot be used twice; the sender finds it in the outgoing search.</summary>
    [Fact]
    public async Task RegisterAndDistribute_ThenSearch()
    {
        var desk = await Desk.Open(client);
        // The preparation call gives the next serial, year and authority serial for this sender.
        var prepared = await (await client.GetAsync($"/api/OutgoingTransaction/GetPrepareToSaveAC?locationCode=1&isExternal=true&authorityCode={desk.Sender}")).Read<TransactionPrepareSaveDto>();
        var letter = desk.Letter(TransactionStatus.Closed);
        letter.IsExternal = true;
        letter.TransactionSerial = prepared.TransactionGetByIdDto.TransactionSerial;
        letter.TransactionYear = prepared.TransactionGetByIdDto.TransactionYear;
        letter.AuthoritySerial = prepared.TransactionGetByIdDto.AuthoritySerial;
        await client.PostAsJsonAsync("/api/OutgoingTransaction/AddACOutgoingTransaction", letter).Ok();

        var saved = Desk.Find(letter.Subject);
        // The stored year is the current year modulo 100, that is, its last two digits.
        Assert.Equal((letter.TransactionSerial, (byte?)(DateTime.Today.Year % 100)), (saved.TransactionSerial, saved.TransactionYear));
        using (var context = TestDb.Context())
        {
            // Distribution adds a history row exported to the recipient and notifies user 2, and
            // an action mail is sent.
            Assert.Equal(desk.Recipient, context.TransactionHistories.Single(p => p.TransactionCode == saved.TransactionCode).AuthorityExportCode);
            Assert.Contains(context.Notifications.Include(p => p.NotificationUsers).Single(p => p.EntityCode == saved.TransactionCode).NotificationUsers, p => p.UserCode == 2);
        }
        Assert.NotNull(factory.Mail("badr@telletor.test", "Action Notification"));
        var next = await (await client.GetAsync($"/api/OutgoingTransaction/GetPrepareToSaveAC?locationCode=1&isExternal=true&authorityCode={desk.Sender}")).Read<TransactionPrepareSaveDto>();
        // Using a serial advances the next prepared serial by one.
        Assert.Equal(letter.TransactionSerial + 1, next.TransactionGetByIdDto.TransactionSerial);

        var again = desk.Letter(TransactionStatus.Closed);
        (again.IsExternal, again.TransactionSerial, again.TransactionYear) = (true, letter.TransactionSerial, letter.TransactionYear);
        var refused = await client.PostAsJsonAsync("/api/OutgoingTransaction/AddACOutgoingTransaction", again);
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Contains("Transaction Serial already exist", await refused.Content.ReadAsStringAsync());

        // The sender's outgoing search, filtered by subject, returns only this letter.
        var page = await (await client.PostAsJsonAsync("/api/OutgoingTransaction/GetAllSearch", new TransactionSearch { MyAuthoritiesIdz = [desk.Sender], LocationCode = 1, SrchSubject = letter.Subject })).Read<PagingResult<TransactionGridDto>>();
        Assert.Equal(saved.TransactionCode, page.Items.Single().TransactionCode);
    }

    /// <summary>J19: a draft is deleted with its folder; a numbered one is refused.</summary>
    [Fact]
    public async Task DeleteDraft_NotNumbered()
    {
        var desk = await Desk.Open(client);
        var draft = desk.Letter(TransactionStatus.Draft);
        await client.PostAsJsonAsync("/api/OutgoingTransaction", draft).Ok();
        int code = Desk.Find(draft.Subject).TransactionCode;
        Assert.True(Directory.Exists(TransactionFolder(code)));
        // In SavingMode, deleting a draft removes both its folder and its row.
        await client.DeleteAsync($"/api/OutgoingTransaction?id={code}&ACMode={(int)Modes.SavingMode}").Ok();
        Assert.False(Directory.Exists(TransactionFolder(code)));
        using (var context = TestDb.Context())
            Assert.False(context.AcTransactions.Any(p => p.TransactionCode == code));

        var numbered = desk.Letter(TransactionStatus.Closed);
        // Next(99999) gives 0 to 99998, so the serial falls between 900000 and 999998; with year 1
        // this makes it unlikely that a repeated run hits the duplicate-serial refusal.
        numbered.TransactionSerial = 900000 + Random.Shared.Next(99999);
        numbered.TransactionYear = 1;
        await client.PostAsJsonAsync("/api/OutgoingTransaction/AddACOutgoingTransaction", numbered).Ok();
        int numberedCode = Desk.Find(numbered.Subject).TransactionCode;
        // A numbered letter cannot be deleted in SavingMode.
        var refused = await client.DeleteAsync($"/api/OutgoingTransaction?id={numberedCode}&ACMode={(int)Modes.SavingMode}");
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

        // Once an enquiry exists, deleting with ACMode 0 also fails, and the folder stays on disk.
        await factory.Caller(3).PostAsJsonAsync("/api/IncomingTransaction/SaveTransEnquiry", new TransactionEnquirySaveDto { TransactionCode = numberedCode, Content = "Why?", CreatedBy = 3, CreationDate = DateTime.Today, CreationDateHijri = "", PenaltyDepartmentCode = "D1", NotificationUrl = "/AdminComm/TransactionFlow" }).Ok();
        Assert.False((await client.DeleteAsync($"/api/OutgoingTransaction?id={numberedCode}&ACMode=0")).IsSuccessStatusCode);
        Assert.True(Directory.Exists(TransactionFolder(numberedCode)));
    }
}
