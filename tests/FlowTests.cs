/*
 * Drives the enquiry-reply workflow and the opening of a transaction end to end through the HTTP
 * API, then checks the outcome directly in the database. Each test opens a fresh Desk and
 * registers its own transactions, so the rows it asserts on belong only to that test. It acts as
 * different users by taking clients from factory.Caller, passing user codes such as the releaser's
 * UserCode read from a reply row. Every database check opens a new TestDb context, so it sees the
 * rows committed by the request just made. Enquiry raises one enquiry and returns its id, and
 * Answer builds the body for each reply step.
 */
using System.Net;
using System.Net.Http.Json;
using BLL.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Xunit;
using EnquiryStatus = DAL.TelleTor.TransactionEnquiryStatus;

namespace TelleTor.Tests;

[Collection("api")]
public class FlowTests(ApiFactory factory)
{
    /// <summary>
    /// Clients acting as users 3, 2 and 4; ceo (user 4) is only tied to an authority once the
    /// enquiry test assigns it to the chief authority.
    /// </summary>
    readonly HttpClient ac = factory.Caller(3), recipient = factory.Caller(2), ceo = factory.Caller(4);

    /// <summary>
    /// Posts the enquiry as user 3, then reads its id back with Single, so it expects exactly one
    /// enquiry on the transaction; a second call for the same transaction would throw.
    /// </summary>
    async Task<int> Enquiry(Desk desk, int transaction)
    {
        await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveTransEnquiry", new TransactionEnquirySaveDto { TransactionCode = transaction, Content = "Why the delay?", CreatedBy = 3, CreationDate = DateTime.Today, CreationDateHijri = "", PenaltyDepartmentCode = "D1", NotificationUrl = "/AdminComm/TransactionFlow" }).Ok();
        using var context = TestDb.Context();
        return context.AcTransactionEnquiries.Single(p => p.TransactionCode == transaction).TransactionEnquiryId;
    }

    /// <summary>
    /// The reply carries the desk's AC and recipient authorities; status is the step the caller
    /// asks for, with 0 used for the first answer.
    /// </summary>
    TransactionEnquiryReplySaveDto Answer(Desk desk, int enquiry, string content, byte status) => new()
    {
        TransactionEnquiryId = enquiry, ReplyContent = content, ACAuthorityCode = desk.Ac, UserAuthorityCode = desk.Recipient, Status = status, CreatedBy = 3,
        CreationDate = DateTime.Today, CreationDateHijri = "", NotificationUrl = "/AdminComm/TransactionFlow"
    };

    /// <summary>J26: the accountant answers, the releaser (the main location's CEO authority) forwards the answer, the enquirer completes it; the searches find it; an enquiry id of 0 is refused.</summary>
    [Fact]
    public async Task Enquiry_AnsweredThroughItsSteps()
    {
        var desk = await Desk.Open(ac);
        // User 4 is placed in a kind-1 authority so that the ceo client has an authority when it
        // prepares the reply below.
        int chief = await Seed.Authority(ac, kind: 1);
        await Seed.AssignUser(ac, 4, chief);
        int transaction = await desk.Registered(ac);
        int enquiry = await Enquiry(desk, transaction);

        // The recipient's first answer, with status 0, moves the enquiry to ReleaserReply and adds
        // a placeholder reply row with no content and a positive UserCode for the releaser.
        await recipient.PostAsJsonAsync("/api/TransactionEnquiryReply", Answer(desk, enquiry, "Audit took long", 0)).Ok();
        using (var context = TestDb.Context())
        {
            Assert.Equal((byte)EnquiryStatus.ReleaserReply, context.AcTransactionEnquiries.Single(p => p.TransactionEnquiryId == enquiry).Status);
            Assert.Contains(context.AcTransactionEnquiryReplies.Where(p => p.TransactionEnquiryId == enquiry), p => p.ReplyContent == null && p.UserCode > 0);
        }
        // When ceo prepares the reply, it sees the same ReleaserReply step.
        var prepared = await (await ceo.GetAsync($"/api/TransactionEnquiryReply/GetPrepareTransEnquiryReplyForSave?transactionEnquiryId={enquiry}")).Read<TransactionEnquiryReplyPrepareSaveDto>();
        Assert.Equal((byte)EnquiryStatus.ReleaserReply, prepared.Status);
        int releaser;
        // The releaser is taken from the placeholder row; Single requires exactly one content-less
        // reply.
        using (var context = TestDb.Context())
            releaser = context.AcTransactionEnquiryReplies.Single(p => p.TransactionEnquiryId == enquiry && p.ReplyContent == null).UserCode;
        // The releaser forwards the answer, then the enquirer replies with the same status; only
        // after both does the enquiry reach CompleteResponse.
        await factory.Caller(releaser).PostAsJsonAsync("/api/TransactionEnquiryReply", Answer(desk, enquiry, "Approved", (byte)EnquiryStatus.ReleaserForwardResponse)).Ok();
        await ac.PostAsJsonAsync("/api/TransactionEnquiryReply", Answer(desk, enquiry, "Thanks", (byte)EnquiryStatus.ReleaserForwardResponse)).Ok();
        using (var context = TestDb.Context())
        {
            Assert.Equal((byte)EnquiryStatus.CompleteResponse, context.AcTransactionEnquiries.Single(p => p.TransactionEnquiryId == enquiry).Status);
            // Completion notifies user 3 with the all-transactions notification type, keyed by the
            // enquiry id as EntityCode.
            Assert.Contains(context.NotificationUsers.Where(p => p.Notification.EntityCode == enquiry && p.Notification.NotificationTypeCode == (int)SharedKernel.TelleTor.EmailTemplateCodes.AllTransactionNotifications), p => p.UserCode == 3);
        }
        // The reply history holds both the recipient's text and the releaser's text.
        var details = await (await ac.GetAsync($"/api/TransactionEnquiryReply/TransactionReplyDetails?transactionEnquiryId={enquiry}")).Read<List<Reply>>();
        Assert.Contains(details, p => p.ReplyContent == "Audit took long");
        Assert.Contains(details, p => p.ReplyContent == "Approved");

        // The authority search, filtered by transaction code, returns exactly this enquiry.
        var mine = await (await recipient.PostAsJsonAsync("/api/TransactionEnquiryReply/GetTransEnquiryByAuthority", new TransEnquirySearch { TransactionCode = transaction })).Read<PagingResult<TransactionEnquiryGridDto>>();
        Assert.Equal(enquiry, mine.Items.Single().TransactionEnquiryId);
        var search = DeskExtensions.Inbox(desk.Recipient);
        // The inbox search narrowed to the Closed status still finds the completed enquiry.
        search.SrchTransactionEnquiryStatusCode = (int)TransEnquirySearchStatus.Closed;
        var found = await (await recipient.PostAsJsonAsync("/api/TransactionEnquiryReply/GetAllTransactionEnquirySearch", search)).Read<PagingResult<TransactionEnquiryGridDto>>();
        Assert.Contains(found.Items, p => p.TransactionEnquiryId == enquiry && p.TransactionCode == transaction);

        // An enquiry id of 0 yields 400 rather than a saved reply.
        Assert.Equal(HttpStatusCode.BadRequest, (await recipient.PostAsJsonAsync("/api/TransactionEnquiryReply", Answer(desk, 0, "x", 0))).StatusCode);
    }

    /// <summary>J27 and N3: opening a transaction gives its details, marks the notification read and the copy received (both kept), and records the receipt of its history in the background.</summary>
    [Fact]
    public async Task OpenTransaction_AndReadItsFile()
    {
        var desk = await Desk.Open(ac);
        int transaction = await desk.Registered(ac);
        int notification;
        // Registration notified user 2 exactly once; that notification's code goes into the search
        // so that opening the transaction can mark it read.
        using (var context = TestDb.Context())
            notification = context.NotificationUsers.Single(p => p.Notification.EntityCode == transaction && p.UserCode == 2).NotificationCode;

        var search = new TransactionFlowSearch { TransactionCode = transaction, UserAuthorities = [desk.Recipient], LocationCode = 1, UserAuthorityCode = desk.Recipient, SrchACMode = 27, NotificationCode = notification };
        // The response holds the transaction's details and a non-empty department list.
        var opened = await (await recipient.PostAsJsonAsync("/api/TransactionFlow/PrepareOpenIndex", search)).Read<TransactionFlowPrepareIndexDto>();
        Assert.Equal(transaction, opened.TransactionDetailDto.TransactionCode);
        Assert.NotEmpty(opened.Departments);
        // The receipt is written in the background, so this polls up to 50 times at 100 ms, about
        // five seconds in all. If the row never appears the loop simply ends, and the assertions
        // below fail.
        for (int i = 0; i < 50; i++)
        {
            using var context = TestDb.Context();
            if (context.TransactionHistories.Any(p => p.TransactionCode == transaction && p.IsRecieved == true)) break;
            await Task.Delay(100);
        }
        using (var context = TestDb.Context())
        {
            // Opening marked user 2's notification read and recorded user 2 as the receiver of the
            // single history row.
            Assert.True(context.NotificationUsers.Single(p => p.NotificationCode == notification && p.UserCode == 2).IsReaded);
            Assert.Equal(2, context.TransactionHistories.Single(p => p.TransactionCode == transaction).RecievedBy);
        }

        // The separate read endpoints agree: the history exists, the recipient is the only
        // authority, and the details match the code.
        Assert.NotEmpty(await (await recipient.GetAsync($"/api/TransactionFlow/GetTransactionHistories?transactionCode={transaction}")).Read<List<TransactionHistoryDetailDto>>());
        Assert.Equal(desk.Recipient, (await (await recipient.GetAsync($"/api/TransactionFlow/GetTransactionAuthorities?transactionCode={transaction}")).Read<List<TransactionAuthorityDetailDto>>()).Single().AuthorityCode);
        Assert.Equal(transaction, (await (await recipient.GetAsync($"/api/TransactionFlow/GetTransactionDetails?transactionCode={transaction}")).Read<TransactionDetailDto>()).TransactionCode);
        // No reply was posted, so the content replies for the same search are empty.
        Assert.Empty((await (await recipient.PostAsJsonAsync("/api/TransactionFlow/GetContentReplies", search)).Read<TransactionDetailDto>()).TransactionReplies);
    }
}
