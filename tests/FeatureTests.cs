/*
 * Exercises the transaction feature endpoints over the API, each test opening its own desk. It
 * covers replacing recipients, sending copies and recording their receipt, closing and revoking,
 * referring to the main company's CEO, e-mailing an authority's users, and purging all
 * correspondence from a separate branch database. Notified checks in the database whether a user
 * got a notification of a given type for an entity. Results are read from tables, notification
 * users, sent mail and folders under the factory root.
 */
using System.Net;
using System.Net.Http.Json;
using BLL.TelleTor;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using MySqlConnector;
using Xunit;
using Codes = SharedKernel.TelleTor.EmailTemplateCodes;

namespace TelleTor.Tests;

[Collection("api")]
public class FeatureTests(ApiFactory factory)
{
    /// <summary>
    /// Caller 3 is the AC desk user, and caller 2 holds the desk's recipient authority.
    /// </summary>
    readonly HttpClient ac = factory.Caller(3), recipient = factory.Caller(2);

    /// <summary>
    /// A fresh context is opened per check, so rows written by the API just before are seen.
    /// </summary>
    static bool Notified(int entity, Codes type, int user)
    {
        using var context = TestDb.Context();
        return context.NotificationUsers.Any(p => p.Notification.EntityCode == entity && p.Notification.NotificationTypeCode == (int)type && p.UserCode == user);
    }

    /// <summary>J31: the recipients are replaced: the new one gets the transaction (history, notification, mail), the old one is told; the recipient list shows who is selected.</summary>
    [Fact]
    public async Task ChangeRecipients()
    {
        var desk = await Desk.Open(ac);
        int transaction = await desk.Registered(ac);
        int other = await Seed.Authority(ac);
        await Seed.AssignUser(ac, 4, other);
        // The save carries only the new authority, and afterwards that authority is the only
        // recipient. The earlier recipient is no longer a recipient of the transaction.
        var save = new TransFeatureSendToAuthoritiesSaveDto { TransSource = (int)SharedKernel.Global.TransactionSource.Outgoing, CurrentLocationCode = 1, UserAuthorities = [new AuthorityDetailDto { AuthorityCode = desk.Ac }],
            TransactionAuthorities = [new TransactionAuthorityDto { TransactionCode = transaction, AuthorityCode = other, NeedReply = true }] };
        await ac.PostAsJsonAsync("/api/TransactionFeature/SendToAuthoritiesSave", save).Ok();
        using (var context = TestDb.Context())
            Assert.Equal(new[] { other }, context.AcTransactionAuthorities.Where(p => p.TransactionCode == transaction).Select(p => p.AuthorityCode));
        // User 4, who holds the new authority, gets the new-authority notification. User 2, of the
        // old recipient, gets a new-action notification.
        Assert.True(Notified(transaction, Codes.TransactionHasNewAuthority, 4));
        Assert.True(Notified(transaction, Codes.TransactionHasNewAction, 2));
        Assert.NotNull(factory.Mail("hadi@telletor.test", "Transaction Has New Authority"));

        var list = await (await ac.PostAsJsonAsync("/api/TransactionFeature/GetTransactionAuthorities", new TransFeatureAuthoritySearchDto { LocationCode = 1, TransactionCode = transaction, MyAuthorities = [] })).Read<List<TransAuthorityCustomForFeatureDto>>();
        // The recipient list marks the new authority as selected and the replaced recipient as not
        // selected.
        Assert.True(list.Single(p => p.AuthorityCode == other).IsSelected);
        Assert.False(list.Single(p => p.AuthorityCode == desk.Recipient).IsSelected);
    }

    /// <summary>J32: copies go to two authorities (notified); opening the transaction records the copy's receipt; the list shows them; the receipt endpoint ignores a notification of another type.</summary>
    [Fact]
    public async Task CopiesAndTheirReceipt()
    {
        var desk = await Desk.Open(ac);
        int transaction = await desk.Registered(ac);
        int copy = await Seed.Authority(ac), copy2 = await Seed.Authority(ac);
        await Seed.AssignUser(ac, 4, copy);
        var images = new List<TransactionAuthorityImageDto> { new() { TransactionCode = transaction, AuthorityCode = copy, locationCode = [1] }, new() { TransactionCode = transaction, AuthorityCode = copy2, locationCode = [1] } };
        await ac.PostAsJsonAsync("/api/TransactionFeature/SendTransactionImageToAuthorities?currentLocationCode=1", images).Ok();
        Assert.True(Notified(transaction, Codes.TransactionHasNewAuthority, 4));
        var listed = await (await ac.PostAsJsonAsync("/api/TransactionFeature/GetAuthoritiesForSendTransactionImage", new TransFeatureTransImageSearchDto { TransactionCode = transaction, ListLocationCode = [1] })).Read<List<TransactionAuthorityImageDto>>();
        // Only authorities that were sent a copy have a SendImageDate; the plain recipient has
        // none.
        Assert.NotNull(listed.Single(p => p.AuthorityCode == copy).SendImageDate);
        Assert.Null(listed.Single(p => p.AuthorityCode == desk.Recipient).SendImageDate);

        int notification;
        using (var context = TestDb.Context())
            notification = context.NotificationUsers.First(p => p.Notification.EntityCode == transaction && p.UserCode == 4).NotificationCode;
        await factory.Caller(4).PostAsJsonAsync($"/api/AdminCommCommon/ReceivingTransactionAuthorityImage?notificationCode={notification}", new List<int> { copy }).Ok();
        using (var context = TestDb.Context())
            Assert.Null(context.TransactionAuthorityImages.Single(p => p.TransactionCode == transaction && p.AuthorityCode == copy).ReceivingDate);
        // User 4 opening the transaction as the copy authority records the receipt by user 4 on
        // that copy only. The second copy stays unreceived.
        await factory.Caller(4).PostAsJsonAsync("/api/TransactionFlow/PrepareOpenIndex", new TransactionFlowSearch { TransactionCode = transaction, UserAuthorities = [copy], LocationCode = 1, UserAuthorityCode = copy }).Ok();
        using (var context = TestDb.Context())
        {
            var received = context.TransactionAuthorityImages.Single(p => p.TransactionCode == transaction && p.AuthorityCode == copy);
            Assert.Equal(4, received.ReceivingBy);
            Assert.Null(context.TransactionAuthorityImages.Single(p => p.TransactionCode == transaction && p.AuthorityCode == copy2).ReceivingDate);
        }
    }

    /// <summary>J33 and J34: the recipient closes the transaction it holds (status 5, history, notifications closed); closing by an authority it is not pending on is refused; a referral is revoked back to the AC desk.</summary>
    [Fact]
    public async Task CloseAndRevoke()
    {
        var desk = await Desk.Open(ac);
        int closed = await desk.Registered(ac), revoked = await desk.Registered(ac);
        await desk.Referred(ac, revoked, desk.Recipient);
        // The AC desk registered the letter, but the letter is not pending on it, so closing as
        // the desk is refused with 400.
        var close = new TransFeatureCloseTransactionSaveDto { TransactionCode = closed, TransSource = 1, Comment = "done", UserAuthorityCode = desk.Ac, UserAuthorities = [new AuthorityDetailDto { AuthorityCode = desk.Ac }] };
        var refused = await ac.PostAsJsonAsync("/api/TransactionFeature/CloseTransaction", close);
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        (close.UserAuthorityCode, close.UserAuthorities) = (desk.Recipient, [new AuthorityDetailDto { AuthorityCode = desk.Recipient }]);
        await recipient.PostAsJsonAsync("/api/TransactionFeature/CloseTransaction", close).Ok();
        using (var context = TestDb.Context())
        {
            Assert.Equal(TransactionStatus.Closed, context.AcTransactions.Single(p => p.TransactionCode == closed).TransactionStatusCode);
            Assert.Contains(context.TransactionHistories.Where(p => p.TransactionCode == closed), p => p.Comment == "done");
            // Closing also closes every notification about the transaction.
            Assert.True(context.Notifications.Where(p => p.EntityCode == closed).All(p => p.IsClosed));
        }

        // After the referral, the revoked letter is pending only on the recipient.
        var pending = await (await ac.GetAsync($"/api/TransactionFeature/GetPendingAuthorities?transactionCode={revoked}")).Read<List<AuthorityDto>>();
        Assert.Equal(desk.Recipient, pending.Single().AuthorityCode);
        // The revoke is made by the AC desk for its own authority. It writes a history row with a
        // fixed comment and notifies the recipient's user 2.
        await ac.PostAsync($"/api/TransactionFeature/RevokeTransactionReferral?id={revoked}&transSource=1&aCAuthorityCode={desk.Ac}&userAuthorityCode={desk.Ac}&notificationUrl=/AdminComm/TransactionFlow", null).Ok();
        using (var context = TestDb.Context())
            Assert.Contains(context.TransactionHistories.Where(p => p.TransactionCode == revoked), p => p.Comment == "The transaction was revoked");
        Assert.True(Notified(revoked, Codes.TransactionHasNewAction, 2));
    }

    /// <summary>J35 and J36: a transaction goes to the main company's CEO (status 7, CEO a recipient, notification); it is e-mailed to an authority's users (notification kept, mail rendered).</summary>
    [Fact]
    public async Task MainCompanyAndEmail()
    {
        var desk = await Desk.Open(ac);
        int chief = await Seed.Authority(ac, kind: 1);
        await Seed.AssignUser(ac, 4, chief);
        int transaction = await desk.Registered(ac);
        var prepared = await (await ac.GetAsync($"/api/TransactionFeature/GetPrepareReferralToMainCompany?id={transaction}&mainLocationCode=1&locationCode=1")).Read<FeaturePrepareReferralMainCompanyDto>();
        // The prepared list for the main company includes the new CEO authority.
        Assert.Contains(prepared.LocationAuthorityList, p => p.AuthorityCode == chief);
        await ac.PostAsJsonAsync("/api/TransactionFeature/SaveTransactionRelated", new FeatureReferralMainCompanySaveDto { TransactionCode = transaction, ReleaseAuthorityCode = desk.Ac, ExportAuthorityCode = chief, Comment = "for approval", MainLocationCode = 1, ACMode = (int)ACModes.Referral }).Ok();
        using (var context = TestDb.Context())
        {
            Assert.Equal(TransactionStatus.Referred, context.AcTransactions.Single(p => p.TransactionCode == transaction).TransactionStatusCode);
            // The referral sets status Referred and adds the CEO as a recipient that needs to
            // reply.
            Assert.Contains(context.AcTransactionAuthorities.Where(p => p.TransactionCode == transaction), p => p.AuthorityCode == chief && p.NeedReply);
        }

        var email = await (await ac.PostAsJsonAsync("/api/TransactionFeature/GetPrepareSendEmail", new TransFeatureSendEmailSearch { TransactionCode = transaction, TransSource = 1, LocationCode = 1, ACAuthorityCode = desk.Ac, UserAuthorities = [new AuthorityDetailDto { AuthorityCode = desk.Ac }] })).Read<TransFeaturePrepareSendEmailDto>();
        Assert.NotNull(email.EmailTemplate);
        string subject = TestDb.Unique("FYI");
        // The body is rendered against the transaction, so @Model.Subject becomes the letter's
        // subject and other @-text stays as written. The endpoint returns true once mail is sent
        // to the recipient's users.
        Assert.True(await (await ac.PostAsJsonAsync("/api/TransactionFeature/SaveSendEmail", new TransFeatureSendEmailSaveDto { AuthorityCode = desk.Recipient, TransactionCode = transaction, Subject = subject, Body = "See @Model.Subject, ask @Sara", NotificationUrl = "/AdminComm/TransactionFlow" })).Read<bool>());
        Assert.True(Notified(transaction, Codes.SendEmail, 2));
        Assert.Contains("See Letter", factory.Mail("badr@telletor.test", subject));
        Assert.Contains("ask @Sara", factory.Mail("badr@telletor.test", subject));
        int empty = await Seed.Authority(ac);
        // An authority with no assigned users gets no mail, so the endpoint returns false.
        Assert.False(await (await ac.PostAsJsonAsync("/api/TransactionFeature/SaveSendEmail", new TransFeatureSendEmailSaveDto { AuthorityCode = empty, TransactionCode = transaction, Subject = "x", Body = "x" })).Read<bool>());
    }

    /// <summary>J37: on a branch database made for it, every correspondence row (a letter made from an employee request among them) and the transactions folder are purged; the shared tables stay.</summary>
    [Fact]
    public async Task PurgeAllCorrespondence()
    {
        // A separate database is built from scratch, copying only the shared tables. The purge can
        // then delete every correspondence row without touching the main test database.
        using (var connection = new MySqlConnection(SharedKernel.Global.ConnectionStringData.GetConnectionString(null, "127.0.0.1", "TelleTor")))
        {
            connection.Open();
            var sql = "DROP DATABASE IF EXISTS TelleTorPurge; CREATE DATABASE TelleTorPurge;";
            foreach (var table in new[] { "Location", "Divisions", "Departments", "Sections", "Employees", "EmployeesExtend", "HRStatus", "Levels", "Positions", "AppModule", "SystemMenu", "ConfigParameter", "SecurityUser", "SecurityGroupDetail", "SecurityUserDetail" })
                sql += $"CREATE TABLE TelleTorPurge.{table} LIKE TelleTor.{table}; INSERT INTO TelleTorPurge.{table} SELECT * FROM TelleTor.{table};";
            new MySqlCommand(sql, connection).ExecuteNonQuery();
        }
        var ac = factory.Caller(3);
        // The dbName header sends this caller's requests to the purge database. The employee
        // caller gets the same header below.
        ac.DefaultRequestHeaders.Add("dbName", "TelleTorPurge");
        var desk = await Desk.Open(ac, "TelleTorPurge");
        int transaction = await desk.Registered(ac, database: "TelleTorPurge");
        // Registering the letter creates the transactions folder, which the purge must remove.
        string folder = Path.Combine(factory.Root, "erp_DC", "Branch1", "AC", "Trans");
        Assert.True(Directory.Exists(folder));
        var employee = factory.Caller(4);
        employee.DefaultRequestHeaders.Add("dbName", "TelleTorPurge");
        int type = await SeedMore.TransactionType(ac);
        var request = EmployeeRequestTests.Request(type, await SeedMore.Track(ac, type), 1);
        await employee.PostAsJsonAsync("/api/EmpTransaction", request).Ok();
        var letter = desk.Letter(TransactionStatus.Exported);
        using (var before = TestDb.Context("TelleTorPurge"))
            (letter.EmpTransactionCode, letter.ACAuthorityCode, letter.TransactionSerial) = (before.ACEmpTransactions.Single(p => p.Subject == request.Subject).EmpTransactionCode, desk.Ac, 900000 + Random.Shared.Next(99999));
        (letter.TransactionAuthorities, letter.CreationDate, letter.CreationDateHijri) = ([], DateTime.Today, "");
        await ac.PostAsJsonAsync("/api/EmpTransactionFeature/SaveEmpTransactionReferral", letter).Ok();
        // The letter was created from the employee request, so the purge must also cover letters
        // made from requests.
        Assert.NotNull(Desk.Find(letter.Subject, "TelleTorPurge").EmpTransactionCode);

        // After the purge, the transactions, histories, recipients, notification users and
        // employee requests are all empty. Authorities remain, and the transactions folder is
        // gone.
        await ac.PostAsync("/api/TransactionFeature/ClearTransactions?id=0", null).Ok();
        using var context = TestDb.Context("TelleTorPurge");
        Assert.False(context.AcTransactions.Any() || context.TransactionHistories.Any() || context.AcTransactionAuthorities.Any() || context.NotificationUsers.Any() || context.ACEmpTransactions.Any());
        Assert.True(context.AC_Authority.Any());
        Assert.False(Directory.Exists(folder));
    }
}
