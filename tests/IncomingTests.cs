/*
 * Exercises the recipient side of incoming transactions through the API: inbox search and
 * counters, referral to another authority, priority change, related transactions and enquiries.
 * Each test opens its own Desk, so counts such as two inbox items cover only that test's
 * registrations. Tests switch between the AC client (user 3), the recipient client (user 2) and
 * extra users from factory.Caller, and pass authority lists built by DeskExtensions.Inbox. Side
 * effects such as history rows, recipient rows and notifications are checked through fresh TestDb
 * contexts after each request.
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
public class IncomingTests(ApiFactory factory)
{
    readonly HttpClient ac = factory.Caller(3), recipient = factory.Caller(2);

    /// <summary>J21: the recipient's inbox lists what the AC desk distributed, the counters agree with it, and a transaction opens by id.</summary>
    [Fact]
    public async Task Inbox_SearchCountersAndOpen()
    {
        var desk = await Desk.Open(ac);
        // Two transactions are registered to the same recipient authority; the inbox assertions
        // below depend on there being exactly two.
        int first = await desk.Registered(ac), second = await desk.Registered(ac);
        var page = await (await recipient.PostAsJsonAsync("/api/IncomingTransaction/GetAllSearch", DeskExtensions.Inbox(desk.Recipient))).Read<PagingResult<TransactionGridDto>>();
        // Both sides are sorted, so the page's order does not matter.
        Assert.Equal(new[] { first, second }.Order(), page.Items.Select(p => p.TransactionCode.Value).Order());
        var list = await (await recipient.PostAsJsonAsync("/api/IncomingTransaction/GetIncomingTransactionList", DeskExtensions.Inbox(desk.Recipient))).Read<List<TransactionGridDto>>();
        Assert.Equal(2, list.Count);

        var counters = await (await recipient.PostAsJsonAsync("/api/IncomingTransaction/GetStatistics", DeskExtensions.Inbox(desk.Recipient))).Read<IncomingTransPrepareStatisticsDto>();
        Assert.Equal(2, counters.IncomingTransCount);
        // The counters must agree with each other: closed equals incoming minus pending, e.g. 2
        // incoming with 2 pending gives 0 closed.
        Assert.Equal(counters.IncomingTransCount - counters.PendingTransCount, counters.ClosedTransCount);
        var empty = DeskExtensions.Inbox(desk.Recipient);
        // An empty authority list returns no items rather than every transaction.
        empty.MyAuthoritiesIdz = [];
        Assert.Empty((await (await recipient.PostAsJsonAsync("/api/IncomingTransaction/GetAllSearch", empty)).Read<PagingResult<TransactionGridDto>>()).Items);

        var opened = await (await recipient.GetAsync($"/api/IncomingTransaction/GetTransactionById?transactionCode={first}")).Read<TransactionGetByIdDto>();
        // When the letter is read by id, its AuthorityCode is the desk's sender.
        Assert.Equal(desk.Sender, opened.AuthorityCode);
    }

    /// <summary>J22 and J23: the AC refers a letter with two recipients on to one of them: its recipients are the referral's alone; it reaches the new authority's inbox with a history row and notifications; returning without a comment is refused; the priority changes with a history row.</summary>
    [Fact]
    public async Task Referral_AndPriority()
    {
        var desk = await Desk.Open(ac);
        // A new department authority gets user 4 and is added as a second recipient, giving the
        // letter two recipients before the referral.
        int department = await Seed.Authority(ac);
        await Seed.AssignUser(ac, 4, department);
        int code = await desk.Registered(ac, secondRecipient: department);

        // The prepared data supplies the subject, serial and year, which are copied into the
        // referral so that it updates the same letter.
        var prepared = await (await ac.GetAsync($"/api/IncomingTransaction/GetPrepareReferralTransaction?transactionCode={code}&isExternal=false")).Read<IncomingTransactionReferralPrepareDto>();
        var referral = desk.Letter(TransactionStatus.Export);
        (referral.TransactionCode, referral.Subject, referral.TransactionSerial, referral.TransactionYear) = (code, prepared.TransactionGetByIdDto.Subject, prepared.TransactionGetByIdDto.TransactionSerial, prepared.TransactionGetByIdDto.TransactionYear);
        (referral.ACAuthorityCode, referral.UserAuthorityCode, referral.CreationDate, referral.CreationDateHijri) = (desk.Ac, desk.Ac, DateTime.Today, "");
        // The referral names only the department; afterwards the letter's recipient rows must be
        // exactly that one authority.
        referral.TransactionAuthorities = [new TransactionAuthorityDto { TransactionCode = code, AuthorityCode = department, NeedReply = true }];
        await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveReferralTransaction", referral).Ok();

        // User 4 now finds the letter in the department's inbox.
        var inbox = await (await factory.Caller(4).PostAsJsonAsync("/api/IncomingTransaction/GetAllSearch", DeskExtensions.Inbox(department))).Read<PagingResult<TransactionGridDto>>();
        Assert.Equal(code, inbox.Items.Single().TransactionCode);
        using (var context = TestDb.Context())
        {
            Assert.Contains(context.TransactionHistories.Where(p => p.TransactionCode == code), p => p.AuthorityExportCode == department && p.TransactionStatusCode == TransactionStatus.Export);
            Assert.Equal(new[] { department }, context.AcTransactionAuthorities.Where(p => p.TransactionCode == code).Select(p => p.AuthorityCode).ToList());
            var users = context.NotificationUsers.Where(p => p.Notification.EntityCode == code).Select(p => new { p.UserCode, p.Notification.NotificationTypeCode }).ToList();
            // User 4 is notified that the letter waits for procedure, and user 1 that it waits for
            // approval.
            Assert.Contains(users, p => p.UserCode == 4 && p.NotificationTypeCode == (int)NotificationTypes.Incoming_TransactionWaitingToProcedure);
            Assert.Contains(users, p => p.UserCode == 1 && p.NotificationTypeCode == (int)NotificationTypes.Incoming_TransactionWaitingApprove);
        }

        // The same referral resent as Rejected has no comment, so it is refused with 400 and a
        // body that mentions Comment.
        referral.TransactionStatusCode = TransactionStatus.Rejected;
        var refused = await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveReferralTransaction", referral);
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Contains("Comment", await refused.Content.ReadAsStringAsync());

        // User 4 changes the priority as the department, passing all values in the query string
        // and sending no body.
        await factory.Caller(4).PostAsync($"/api/IncomingTransaction/EditTransactionChangePriority?transactionCode={code}&priorityDegreeCode=1&currentUserAuthorityCode={department}", null).Ok();
        using (var context = TestDb.Context())
        {
            Assert.Equal(1, context.AcTransactions.Single(p => p.TransactionCode == code).PriorityDegreeCode);
            // The change is logged as a history row with this exact comment text.
            Assert.Contains(context.TransactionHistories.Where(p => p.TransactionCode == code), p => p.Comment == "Change Priority Degree.");
        }
    }

    /// <summary>J24 and J25: related transactions are linked both ways; an enquiry is raised to the pending authority, listed, and read back; none goes to the AC desk.</summary>
    [Fact]
    public async Task Related_AndEnquiry()
    {
        var desk = await Desk.Open(ac);
        int first = await desk.Registered(ac), second = await desk.Registered(ac);
        // The link is saved from first to second only; the related lookup for first must return
        // second alone.
        await recipient.PostAsJsonAsync("/api/IncomingTransaction/SaveTransactionRelated", new List<TransactionRelatedDto> { new() { TransactionCode = first, TransactionRelatedCode = second } }).Ok();
        var related = await (await recipient.PostAsJsonAsync("/api/TransactionFlow/GetIncomingTransactionRelated", new TransactionFlowSearch { TransactionCode = first, UserAuthorities = [desk.Recipient], LocationCode = 1, UserAuthorityCode = desk.Recipient })).Read<List<TransactionGridDto>>();
        Assert.Equal(second, related.Single().TransactionCode);

        var prepared = await (await ac.GetAsync($"/api/IncomingTransaction/GetPrepareSendTransEnquiry?transactionCode={first}")).Read<IncomingPrepareSendTransEnquiryDto>();
        // The enquiry preparation lists the recipient among the pending authorities.
        Assert.Contains(prepared.PendingAuthorities, p => p.AuthorityCode == desk.Recipient);
        var sent = desk.Letter(TransactionStatus.Send);
        // A letter sent by user 1 through the outgoing API; preparing an enquiry for it reports
        // IsAcAuthority, the case in which no enquiry goes to the AC desk.
        await factory.Caller(1).PostAsJsonAsync("/api/OutgoingTransaction", sent).Ok();
        var toAc = await (await ac.GetAsync($"/api/IncomingTransaction/GetPrepareSendTransEnquiry?transactionCode={Desk.Find(sent.Subject).TransactionCode}")).Read<IncomingPrepareSendTransEnquiryDto>();
        Assert.True(toAc.IsAcAuthority);
        var enquiry = new TransactionEnquirySaveDto { TransactionCode = first, Content = "Please explain the delay", CreatedBy = 3, CreationDate = DateTime.Today, CreationDateHijri = "", PenaltyDepartmentCode = "D1", NotificationUrl = "/AdminComm/TransactionFlow" };
        await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveTransEnquiry", enquiry).Ok();
        var page = await (await ac.PostAsJsonAsync($"/api/IncomingTransaction/GetTransactionEnquiry?transactionCode={first}", new PagingRequest())).Read<PagingResult<TransactionEnquiryDto>>();
        var raised = page.Items.Single();
        // The raised enquiry targets the recipient, keeps its content and starts at status 0.
        Assert.Equal((desk.Recipient, "Please explain the delay", (byte)0), (raised.AuthorityCode.Value, raised.Content, raised.Status));
        // With isEdit=true the enquiry is read back with its content unchanged.
        var read = await (await ac.GetAsync($"/api/IncomingTransaction/EditTransactionEnquiry?transactionEnquiryId={raised.TransactionEnquiryId}&isEdit=true")).Read<TransactionEnquiryDto>();
        Assert.Equal("Please explain the delay", read.Content);

        // A third transaction with two recipients; the reused enquiry body, retargeted to it, is
        // expected to yield one enquiry per recipient.
        int other = await Seed.Authority(ac), third = await desk.Registered(ac, secondRecipient: other);
        enquiry.TransactionCode = third;
        await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveTransEnquiry", enquiry).Ok();
        async Task<List<TransactionEnquiryDto>> Enquiries() => (await (await ac.PostAsJsonAsync($"/api/IncomingTransaction/GetTransactionEnquiry?transactionCode={third}", new PagingRequest())).Read<PagingResult<TransactionEnquiryDto>>()).Items.ToList();
        // Each enquiry is re-posted with its own id and authority, turning the save into an edit
        // of that row.
        foreach (var row in await Enquiries())
        {
            (enquiry.TransactionEnquiryId, enquiry.AuthorityCode, enquiry.Content) = (row.TransactionEnquiryId, row.AuthorityCode, "Edited");
            await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveTransEnquiry", enquiry).Ok();
        }
        var edited = await Enquiries();
        // The edits keep both target authorities and change only the content.
        Assert.Equal(new[] { desk.Recipient, other }.Order(), edited.Select(p => p.AuthorityCode.Value).Order());
        Assert.All(edited, p => Assert.Equal("Edited", p.Content));
        using var context = TestDb.Context();
        // Raising enquiries sent user 2 the send-to-department notification.
        Assert.Contains(context.NotificationUsers.Where(p => p.Notification.NotificationTypeCode == (int)SharedKernel.TelleTor.EmailTemplateCodes.TransactionInquirySendToDepartment), p => p.UserCode == 2);
    }
}
