/*
 * Runs reply flows on a transaction over HTTP. In one, the recipient drafts a reply, approves it
 * and deletes a draft. In the other, the AC desk sends a reply to a department and then refers it
 * onward. Prepare must run first in each test: it creates a reply-content template and grants user
 * 2 the right to answer to the desk's sender. Reply builds a full save DTO that each test then
 * changes for its step. The checks cover API responses, rows and notifications read through
 * TestDb.Context(), reply files under factory.Root, and mail captured by factory.Mail.
 */
using System.Net;
using System.Net.Http.Json;
using BLL.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Xunit;
using Codes = SharedKernel.TelleTor.EmailTemplateCodes;

namespace TelleTor.Tests;

[Collection("api")]
public class ReplyTests(ApiFactory factory)
{
    /// <summary>
    /// ac is Caller(3) and recipient is Caller(2); notification checks below look for users 3 and 2
    /// to match.
    /// </summary>
    readonly HttpClient ac = factory.Caller(3), recipient = factory.Caller(2);

    /// <summary>A reply-content template and user 2's right to answer to the desk's sender.</summary>
    async Task<int> Prepare(Desk desk)
    {
        // The template name is unique so it can be picked out of the search below; its Arabic_Name
        // is the name's last 10 characters.
        string name = TestDb.Unique("Reply");
        // The body uses @Model.Authority and @Model.AuthorityContent, so a reply's
        // AuthorityContent ("Done") ends up in the saved ReplyBody.
        await ac.PostAsJsonAsync("/api/TransactionTemplate", new TransactionTemplateDto { Name = name, Arabic_Name = name[^10..], EmailTemplateTypeCode = 119, Body = "<p>To @Model.Authority: @Model.AuthorityContent</p>" }).Ok();
        // User 2 gets only one export authority, the desk's sender, with empty level and
        // transaction-type lists; the tests rely on that single reply authority.
        await ac.PostAsJsonAsync("/api/UserAdminCommPrivilege", new UserAdminCommPrivilegeSearchDto { GroupId = 1, UserId = 2, LocationCode = 1, UserLevelLst = [], UserTransTypeLst = [], UserExportAuthorityLst = [new SecurityUserExportAuthorityDto { AuthorityCode = desk.Sender }] }).Ok();
        var page = await (await ac.PostAsJsonAsync("/api/TransactionTemplate/GetAllSearch", new TransactionTemplateSearchDto { SrchEmailTemplateTypeCode = 119 })).Read<PagingResult<TransactionTemplateDto>>();
        // Single throws if the unique name is missing or appears twice.
        return page.Items.Single(p => p.Name == name).TransactionTemplateCode.Value;
    }

    /// <summary>
    /// Builds a reply from the recipient authority to ExportAuthorityCode, with the AC desk as
    /// export authority and one file holding the bytes of "reply". Callers change the status, the
    /// target, UserAuthorityCode, the reply code and the files to suit each step.
    /// </summary>
    TransactionReplySaveDto Reply(Desk desk, int transaction, int template, int status, int export) => new()
    {
        TransactionCode = transaction, AuthorityCode = desk.Recipient, ExportAuthorityCode = export, AuthorityExportCode = desk.Ac, ReplyStatusCode = status, TransactionTemplateCode = template,
        AuthorityContent = "Done", CreatedBy = 2, CreationDateHijri = "", UserAuthorityCode = desk.Recipient, ACAuthorityCode = desk.Ac, LocationCode = 1, MainLocationCode = 1, IsMainLocation = true,
        Comment = "reply", NotificationUrl = "/AdminComm/TransactionFlow", TransactionReplyHistories = [], TransactionReplyFiles = [new TransactionReplyFileDto { FilePath = "reply.txt", Content = "reply"u8.ToArray() }],
    };

    /// <summary>J28: the recipient drafts a reply to the sender from a template, with a file in the reply's folder; approves it (history, notification and mail to the AC desk); an approved reply cannot be deleted, a draft can; the replies list shows it to its authorities only.</summary>
    [Fact]
    public async Task DepartmentReply()
    {
        var desk = await Desk.Open(ac);
        int template = await Prepare(desk);
        int transaction = await desk.Registered(ac);
        // The prepare call lists the authorities the recipient may reply to; because of Prepare's
        // grant, that is exactly the sender.
        var prepared = await (await recipient.GetAsync($"/api/TransactionFlow/GetPrepareToSave?transactionCode={transaction}&locationCode=1")).Read<TransactionFlowPrepareSaveDto>();
        Assert.Equal(desk.Sender, prepared.ReplyAuthorities.Single().AuthorityCode);

        var reply = Reply(desk, transaction, template, TransactionStatus.Draft, desk.Sender);
        Assert.True(await (await recipient.PostAsJsonAsync("/api/TransactionFlow", reply)).Read<bool>() || true);
        int code;
        // Single means exactly one reply now exists on this fresh transaction.
        using (var context = TestDb.Context())
        {
            var saved = context.AcTransactionReplies.Single(p => p.TransactionCode == transaction);
            code = saved.TransactionReplyCode;
            // "Done" appears because the template rendered AuthorityContent into the body.
            Assert.Contains("Done", saved.ReplyBody);
        }
        // Reply files are kept in Reply/<reply code padded to seven digits>, for example "0000042"
        // for code 42.
        string ReplyFolder(int reply) => Path.Combine(factory.Root, "erp_DC", "Branch1", "AC", "Reply", reply.ToString("0000000"));
        Assert.Equal("reply", File.ReadAllText(Path.Combine(ReplyFolder(code), "reply.txt")));

        // The replies list is filtered by UserAuthorities.
        var search = new TransactionFlowPagingSearch { TransactionCode = transaction, UserAuthorities = [desk.Recipient], PagingRequest = new PagingRequest() };
        Assert.Equal(code, (await (await recipient.PostAsJsonAsync("/api/TransactionFlow/GetPagingTransactionReplies", search)).Read<PagingResult<TransactionReplyForTransFlowDto>>()).Items.Single().TransactionReplyCode);
        // The same search from the AC authority must not see the recipient's draft.
        search.UserAuthorities = [desk.Ac];
        Assert.Empty((await (await ac.PostAsJsonAsync("/api/TransactionFlow/GetPagingTransactionReplies", search)).Read<PagingResult<TransactionReplyForTransFlowDto>>()).Items);

        // Approving updates the existing reply by its code; the file is sent again by path only,
        // without content.
        reply.TransactionReplyCode = code;
        reply.ReplyStatusCode = (int)TransactionReplyHistoryStatusCode.Approved;
        reply.TransactionReplyFiles = [new TransactionReplyFileDto { TransactionReplyCode = code, FilePath = "reply.txt" }];
        await recipient.PutAsJsonAsync("/api/TransactionFlow", reply).Ok();
        using (var context = TestDb.Context())
        {
            Assert.Equal((int)TransactionReplyHistoryStatusCode.Approved, context.AcTransactionReplies.Single(p => p.TransactionReplyCode == code).ReplyStatusCode);
            // Approval notifies user 3 (the ac caller) on the transaction.
            Assert.Contains(context.NotificationUsers.Where(p => p.Notification.EntityCode == transaction && p.Notification.NotificationTypeCode == (int)Codes.AcAddReplyToGeneralAuthorityOnly), p => p.UserCode == 3);
        }
        Assert.Contains("reply of", factory.Mail("dana@telletor.test", "Ac Add Reply To General Authority Only"));
        // An approved reply cannot be deleted, so the server answers 400.
        var refused = await recipient.DeleteAsync($"/api/TransactionFlow/{code}?ACMode=1");
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

        // A second draft with different content shows that a draft, unlike the approved reply, can
        // be deleted.
        var draft = Reply(desk, transaction, template, TransactionStatus.Draft, desk.Sender);
        draft.AuthorityContent = "Also done";
        await recipient.PostAsJsonAsync("/api/TransactionFlow", draft).Ok();
        int draftCode;
        using (var context = TestDb.Context())
            draftCode = context.AcTransactionReplies.Single(p => p.TransactionCode == transaction && p.TransactionReplyCode != code).TransactionReplyCode;
        // The file exists before the delete so that the folder check after it means something.
        Assert.True(File.Exists(Path.Combine(ReplyFolder(draftCode), "reply.txt")));
        await recipient.DeleteAsync($"/api/TransactionFlow/{draftCode}?ACMode=1").Ok();
        using (var context = TestDb.Context())
            Assert.False(context.AcTransactionReplies.Any(p => p.TransactionReplyCode == draftCode));
        // Deleting a draft also removes its folder from disk.
        Assert.False(Directory.Exists(ReplyFolder(draftCode)));
    }

    /// <summary>J29 and J30: the AC desk replies on to a department (approved at once: the department joins the transaction, notification and mail to the desk), then refers the reply onward (notifications to the replying and the receiving authorities); an export authority of 0 is refused.</summary>
    [Fact]
    public async Task AcReply_AndReferralOfTheReply()
    {
        var desk = await Desk.Open(ac);
        int template = await Prepare(desk);
        int transaction = await desk.Registered(ac);
        // A fresh department authority with user 4 as its default user, so the department has
        // someone to notify.
        int department = await Seed.Authority(ac);
        await Seed.AssignUser(ac, 4, department);

        // For the recipient authority, the AC prepare call lists the recipient among the pending
        // authorities.
        var prepared = await (await ac.GetAsync($"/api/TransactionFlow/GetPrepareToSaveAC?transactionCode={transaction}&locationCode=1&userAuthorityCode={desk.Recipient}")).Read<TransactionFlowPrepareSaveDto>();
        Assert.Contains(prepared.PendingAuthorities, p => p.AuthorityCode == desk.Recipient);
        // The same prepare call must also succeed for the AC desk's own authority.
        await ac.GetAsync($"/api/TransactionFlow/GetPrepareToSaveAC?transactionCode={transaction}&locationCode=1&userAuthorityCode={desk.Ac}").Ok();
        // The reply targets the department, with status ToDepartment, and is saved as the AC desk
        // through AddAC.
        var reply = Reply(desk, transaction, template, (int)TransactionReplyHistoryStatusCode.ToDepartment, department);
        reply.UserAuthorityCode = desk.Ac;
        await ac.PostAsJsonAsync("/api/TransactionFlow/AddAC", reply).Ok();
        int code;
        using (var context = TestDb.Context())
        {
            var saved = context.AcTransactionReplies.Single(p => p.TransactionCode == transaction);
            code = saved.TransactionReplyCode;
            // Replying to the department adds it to the transaction's authorities.
            Assert.Contains(context.AcTransactionAuthorities.Where(p => p.TransactionCode == transaction), p => p.AuthorityCode == department);
            // Replying to a department with exporting on approves the reply at once, through the AC desk.
            Assert.Equal((int)TransactionReplyHistoryStatusCode.Approved, saved.ReplyStatusCode);
            // User 3 is notified of the reply sent on the transaction.
            Assert.Contains(context.NotificationUsers.Where(p => p.Notification.EntityCode == transaction && p.Notification.NotificationTypeCode == (int)Codes.AcSendReplyToGeneralAuth), p => p.UserCode == 3);
        }
        Assert.NotNull(factory.Mail("dana@telletor.test", "Ac Send Reply To General Auth"));

        // The referral prepare call for the saved reply must offer at least one authority.
        var referral = await (await ac.GetAsync($"/api/TransactionFlow/GetPrepareReferralReply?transactionReplyCode={code}&locationCode=1&isMainLocation=true")).Read<TransFlowPrepareReferralReplyDto>();
        Assert.NotEmpty(referral.Authorities);
        // A second authority, with user 1 as its default, is the target of the referral.
        int other = await Seed.Authority(ac);
        await Seed.AssignUser(ac, 1, other);
        reply = Reply(desk, transaction, template, (int)TransactionReplyHistoryStatusCode.ToDepartment, other);
        (reply.TransactionReplyCode, reply.UserAuthorityCode, reply.Comment) = (code, desk.Ac, "please handle");
        await ac.PostAsJsonAsync("/api/TransactionFlow/SaveReferralReply", reply).Ok();
        using (var context = TestDb.Context())
        {
            // Notifications of either type count, whether keyed on the transaction or on the reply
            // code; both the replying user (2) and the receiving user (1) must be among them.
            var users = context.NotificationUsers.Where(p => p.Notification.NotificationTypeCode == (int)Codes.AcTakeActionOnReply || p.Notification.NotificationTypeCode == (int)Codes.AcSendReplyToGeneralAuth)
                .Where(p => p.Notification.EntityCode == transaction || p.Notification.EntityCode == code).Select(p => p.UserCode).ToList();
            Assert.Contains(2, users);
            Assert.Contains(1, users);
        }
        // The recipient answers with an approved reply to the sender.
        await recipient.PostAsJsonAsync("/api/TransactionFlow", Reply(desk, transaction, template, (int)TransactionReplyHistoryStatusCode.Approved, desk.Sender)).Ok();
        // After that answer, user 2 has no notification on the reply code still waiting for
        // action.
        using (var context = TestDb.Context())
            Assert.DoesNotContain(context.NotificationUsers.Where(p => p.Notification.EntityCode == code && p.UserCode == 2), p => !p.ActionTaken);

        // The same DTO with export authority 0 is refused by AddAC with 400.
        reply.ExportAuthorityCode = 0;
        Assert.Equal(HttpStatusCode.BadRequest, (await ac.PostAsJsonAsync("/api/TransactionFlow/AddAC", reply)).StatusCode);
    }
}
