/*
 * Exercises the correspondence dashboard and the pending report over the API, building each
 * scenario fresh. Activity opens a desk, registers two letters and issues a final decision from
 * the sender to the recipient. ReferredToCeo adds a CEO authority held by user 4 and refers a
 * letter to it. Counters are compared with counts read straight from the database through Rows, so
 * they hold whatever rows other tests left behind. Callers 1 to 4 are used to show how the answers
 * change with the caller's authorities and privileges.
 */
using System.Net.Http.Json;
using BLL.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;
using Codes = SharedKernel.TelleTor.EmailTemplateCodes;

namespace TelleTor.Tests;

[Collection("api")]
public class DashboardTests(ApiFactory factory)
{
    /// <summary>
    /// Caller 3 acts for the AC desk, which registers, refers and sends copies. Callers 1 and 2 act
    /// where the sender's or the recipient's user must make the call.
    /// </summary>
    readonly HttpClient ac = factory.Caller(3);

    /// <summary>A desk with two distributed letters and one final decision from the sender to the recipient.</summary>
    async Task<(Desk desk, int[] transactions)> Activity()
    {
        var desk = await Desk.Open(ac);
        int[] transactions = [await desk.Registered(ac), await desk.Registered(ac)];
        string typeName = TestDb.Unique("Decision");
        // The decision type serial is the last eight characters of the unique name, taken with the
        // range [^8..].
        await ac.PostAsJsonAsync("/api/AcDecisionType", new DecisionTypeDto { DecisionTypeSerial = typeName[^8..], Name = typeName, Arabic_Name = "ع " + typeName }).Ok();
        // The POST result is not read, so the new type's code is found by its unique name.
        int type = (await (await ac.GetAsync("/api/AcDecisionType/GetAllList")).Read<List<DecisionTypeDto>>()).Single(p => p.Name == typeName).DecisionTypeCode.Value;
        // Caller 1 issues the decision for the sender, with the recipient as its only authority.
        // The recipient's DecisionsCount of 1 and the limited user's count of 1 both rest on this.
        await factory.Caller(1).PostAsJsonAsync("/api/Decision", new DecisionSaveDto
        {
            LocationCode = 1, AuthorityCode = desk.Sender, DecisionYear = 1, DecisionSerial = "001", DecisionTypeSerial = "ADM", DecisionTypeCode = type, DecisionDate = DateTime.Today, DecisionDateHijri = "x",
            Subject = "Dashboard", CreatedBy = 1, CreationDate = DateTime.Today, CreationDateHijri = "", IsDraft = false, NotificationUrl = "/", DecisionFiles = [], DecisionLocations = [],
            DecisionAuthorities = [new DecisionAuthoritySaveDto { AuthorityCode = desk.Recipient }],
        }).Ok();
        return (desk, transactions);
    }

    /// <summary>The AC desk refers the transaction to a new CEO authority of the main company (status 7), held by user 4 as every CEO is, since the enquiry approver is the first CEO found; returns the CEO.</summary>
    async Task<int> ReferredToCeo(Desk desk, int transaction)
    {
        int chief = await Seed.Authority(ac, kind: 1);
        // User 4 holds the CEO authority. PendingReport relies on this when caller 4 asks for what
        // is pending on the CEO.
        await Seed.AssignUser(ac, 4, chief);
        await ac.PostAsJsonAsync("/api/TransactionFeature/SaveTransactionRelated", new FeatureReferralMainCompanySaveDto { TransactionCode = transaction, ReleaseAuthorityCode = desk.Ac, ExportAuthorityCode = chief, Comment = "for approval", MainLocationCode = 1, ACMode = (int)ACModes.Referral }).Ok();
        return chief;
    }

    /// <summary>
    /// Opens a fresh context for one count and disposes it. It runs after the API calls, so the
    /// expected value includes every row made so far.
    /// </summary>
    static int Rows(Func<DAL.TelleTor.ApplicationContext.TelleTorContext, int> count)
    {
        using var context = TestDb.Context();
        return count(context);
    }

    /// <summary>J46: the dashboard's counters agree with the rows for the sender's and the recipient's users; a user without the privileges gets only the decision counter; the status chart, the copies of all offices and the layout counter answer.</summary>
    [Fact]
    public async Task DashboardCounters()
    {
        var (desk, transactions) = await Activity();
        // The sender asks with user locations 1 and 2, so the returned UserLocations must hold
        // exactly those two codes once sorted.
        var sender = await (await factory.Caller(1).PostAsJsonAsync("/api/AdminCommDashboard/GetPrepareIndex", new TransactionSearch { MyAuthoritiesIdz = [desk.Sender], LocationCode = 1, srchUserLocations = [1, 2] })).Read<AdminCommDashboardPrepareIndexDto>();
        // The count covers every transaction of the sender's authority in the database, not only
        // those from Activity.
        Assert.Equal(Rows(c => c.AcTransactions.Count(p => p.AuthorityCode == desk.Sender)), sender.OutgoingTransactionCount);
        Assert.Equal(Rows(c => c.AcDecisions.Count(p => p.AuthorityCode == desk.Sender)), sender.DecisionsCount);
        Assert.Equal(new byte[] { 1, 2 }, sender.UserLocations.Select(p => p.LocationCode).Order());
        Assert.Contains(sender.UserAuthorities, p => p.AuthorityCode == desk.Sender);

        // The recipient has no outgoing letters of its own, so its outgoing count is 0. It is the
        // only authority on the one decision, so its decision count is 1.
        var recipient = await (await factory.Caller(2).PostAsJsonAsync("/api/AdminCommDashboard/GetPrepareIndex", new TransactionSearch { MyAuthoritiesIdz = [desk.Recipient], LocationCode = 1, SrchACMode = 27, srchUserLocations = [1] })).Read<AdminCommDashboardPrepareIndexDto>();
        Assert.Equal(Rows(c => c.AcTransactionAuthorities.Count(p => p.AuthorityCode == desk.Recipient)), recipient.IncomingTransactionCount);
        Assert.Equal(0, recipient.OutgoingTransactionCount);
        Assert.Equal(1, recipient.DecisionsCount);

        // Caller 4 asks about the sender's authority without the dashboard privileges. Only the
        // decision counter is filled: outgoing is 0 and no locations are returned.
        var limited = await (await factory.Caller(4).PostAsJsonAsync("/api/AdminCommDashboard/GetPrepareIndex", new TransactionSearch { MyAuthoritiesIdz = [desk.Sender], LocationCode = 1, srchUserLocations = [1] })).Read<AdminCommDashboardPrepareIndexDto>();
        Assert.Equal((0, 1), (limited.OutgoingTransactionCount, limited.DecisionsCount));
        Assert.Null(limited.UserLocations);

        var chart = await (await ac.GetAsync($"/api/AdminCommDashboard/GetTransactionsStatistics?authorityCode={desk.Sender}&acMode=27&locationCode=1")).Read<List<TransactionStatistic>>();
        // Both letters registered by Activity are counted in the chart's Closed category for the
        // sender, so the count equals transactions.Length, which is 2.
        Assert.Equal(transactions.Length, chart.Single(p => p.category == "Closed").count);
        // Without an authorityCode the statistics query returns nothing.
        Assert.Empty(await (await ac.GetAsync("/api/AdminCommDashboard/GetTransactionsStatistics?acMode=27&locationCode=1")).Read<List<TransactionStatistic>>());
        var perMonth = await (await ac.PostAsJsonAsync($"/api/AdminCommDashboard/GetTransactionAuthStatisticsPerMonth?year={DateTime.Today.Year}", new List<int> { 1 })).Read<List<ChartDto>>();
        Assert.NotEmpty(perMonth);
        // These two endpoints are only checked for a success status.
        await ac.GetAsync($"/api/AdminCommDashboard/GetTransactionsPending?authorityCode={desk.Sender}&acAuthorityCode={desk.Ac}&ceoAuthorityCode=0&acMode=27&locationCode=1").Ok();
        await ac.GetAsync($"/api/AdminCommDashboard/GetTransactionsEnquiryStatistics?srcAuthorityCode={desk.Recipient}&currentUserLocationCode=1").Ok();
        int copy = await Seed.Authority(ac);
        // A copy of the first letter goes to a fresh authority, so that authority's copy statistic
        // has exactly one entry.
        await ac.PostAsJsonAsync("/api/TransactionFeature/SendTransactionImageToAuthorities?currentLocationCode=1", new List<TransactionAuthorityImageDto> { new() { TransactionCode = transactions[0], AuthorityCode = copy, locationCode = [1] } }).Ok();
        await ReferredToCeo(desk, transactions[0]);
        // Images reads the statistic with FieldCode 3 over a window from yesterday to tomorrow.
        // For the fresh copy authority it must be 1. With no authority it covers all offices, so
        // it is at least 1, since copies from other tests may also be counted.
        async Task<int> Images(int? authority) => (await (await ac.PostAsJsonAsync("/api/AdminCommDashboard/GetTransactionAuthoritiesStatistics", new TransactionAuthoritiesStatisticsSearch { AuthorityCode = authority, DtFromDate = DateTime.Today.AddDays(-1), DtToDate = DateTime.Today.AddDays(1), SrchUserLocations = [1] })).Read<List<TransactionStatistic>>()).Single(p => p.FieldCode == 3).count;
        Assert.Equal(1, await Images(copy));
        Assert.True(await Images(null) >= 1);
        // The layout call only has to answer with counts that are not negative.
        var layout = await (await ac.PostAsJsonAsync("/api/TransactionFeature/GetPendingTransactionLocation", new TransactionSearch { SrchSecurityUserCode = 3 })).Read<List<PendingTransactionLocationDto>>();
        Assert.All(layout, p => Assert.True(p.PendingTransactionCount >= 0));
    }

    /// <summary>J47: a transaction referred to the main company's CEO is pending on the CEO, and pending elsewhere for its sender.</summary>
    [Fact]
    public async Task PendingReport()
    {
        var (desk, transactions) = await Activity();
        int chief = await ReferredToCeo(desk, transactions[0]);
        string Report(int authority, int type) => $"/api/TransactionsPendingStatistics/GetAllSearch?authorityCode={authority}&acAuthorityCode={desk.Ac}&ceoAuthorityCode={chief}&acMode=27&type={type}&locationCode=1";
        // Type 1 lists what is pending on the given authority, so the letter referred to the CEO
        // must appear for caller 4, who holds the CEO authority. Type 2 must not list it for the
        // CEO.
        Assert.Contains(await (await factory.Caller(4).PostAsync(Report(chief, 1), null)).Read<List<TransactionsForPendingStatisticsDto>>(), p => p.TransactionCode == transactions[0]);
        Assert.DoesNotContain(await (await factory.Caller(4).PostAsync(Report(chief, 2), null)).Read<List<TransactionsForPendingStatisticsDto>>(), p => p.TransactionCode == transactions[0]);
        // For the sender, type 2 lists what is pending elsewhere. Single requires that only the
        // referred letter appears, not the second letter, which was never referred.
        var elsewhere = await (await factory.Caller(1).PostAsync(Report(desk.Sender, 2), null)).Read<List<TransactionsForPendingStatisticsDto>>();
        Assert.Equal(transactions[0], elsewhere.Single().TransactionCode);
        // Without an authorityCode the report is empty.
        Assert.Empty(await (await factory.Caller(1).PostAsync("/api/TransactionsPendingStatistics/GetAllSearch?acAuthorityCode=0&ceoAuthorityCode=0&acMode=27&type=1&locationCode=1", null)).Read<List<TransactionsForPendingStatisticsDto>>());
    }

    /// <summary>J48: the caller's open action notifications, grouped by type; the active transactions of an authority, in and out.</summary>
    [Fact]
    public async Task CallersNotificationsAndActiveTransactions()
    {
        var (desk, transactions) = await Activity();
        // Notifications are written straight into the database, one per letter, addressed to user
        // 2 and of the new replies type, so the notifications endpoint has open rows to group.
        using (var context = TestDb.Context())
        {
            foreach (int transaction in transactions)
                context.Notifications.Add(new DAL.TelleTor.Entities.Notification { NotificationTypeCode = (int)Codes.TransactionNewReplies, Subject = "New reply", Body = "", CreatedBy = 3, CreationDate = DateTime.Now, EntityCode = transaction, NotificationUrl = "/",
                    NotificationUsers = [new DAL.TelleTor.Entities.NotificationUser { UserCode = 2 }] });
            context.SaveChanges();
        }
        var mine = await (await factory.Caller(2).GetAsync("/api/AdminCommCommon/GetACActionNotifications")).Read<List<NotificationDto>>();
        // The expected count covers every open, unactioned notification of this type for user 2
        // across the database, matching the grouped NotificationsCount.
        Assert.Equal(Rows(c => c.NotificationUsers.Count(p => p.UserCode == 2 && !p.ActionTaken && !p.Notification.IsClosed && p.Notification.NotificationTypeCode == (int)Codes.TransactionNewReplies)),
            mine.Single(p => p.NotificationTypeCode == (int)Codes.TransactionNewReplies).NotificationsCount);
        // No group of the plain action notification type is returned for this caller.
        Assert.DoesNotContain(mine, p => p.NotificationTypeCode == (int)Codes.ActionNotification);

        var incoming = await (await factory.Caller(2).PostAsJsonAsync("/api/AdminCommCommon/GetActiveInOutTransactions", new List<int> { desk.Recipient })).Read<List<TransactionForNotificationDto>>();
        // The recipient's active transactions are exactly the two letters, compared after sorting,
        // and all are incoming (InOutType 1).
        Assert.Equal(transactions.Order(), incoming.Select(p => p.TransactionCode.Value).Order());
        Assert.All(incoming, p => Assert.Equal(1, p.InOutType));
        var outgoing = await (await factory.Caller(1).PostAsJsonAsync("/api/AdminCommCommon/GetActiveInOutTransactions", new List<int> { desk.Sender })).Read<List<TransactionForNotificationDto>>();
        // For the sender the same two letters are outgoing (InOutType 2).
        Assert.All(outgoing, p => Assert.Equal(2, p.InOutType));
        Assert.Equal(2, outgoing.Count);
    }
}
