/*
 * Drives employee requests end to end through the API. Employee 4 creates, edits, deletes and
 * submits requests; the manager accepts them; the department manager asks for an update and closes
 * them; a request is also turned into a correspondence letter and checked in the archive. Request
 * builds a request with one attached file, Find reads it back by its unique subject together with
 * its histories, Folder gives the on-disk folder of a request's files, and Track seeds a
 * transaction type with a two-step track. Results are checked in database rows, notification
 * recipients, sent mail and files under the factory root.
 */
using System.Net;
using System.Net.Http.Json;
using BLL.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Xunit;
using Codes = SharedKernel.TelleTor.EmailTemplateCodes;

namespace TelleTor.Tests;

/// <summary>Employee 4's requests: the track's first step (manager) is user 3, its second (department manager) user 1.</summary>
[Collection("api")]
public class EmployeeRequestTests(ApiFactory factory)
{
    /// <summary>
    /// Each caller matches a track step: the employee submits, the manager is step 1, and the
    /// department manager is step 2.
    /// </summary>
    readonly HttpClient employee = factory.Caller(4), manager = factory.Caller(3), departmentManager = factory.Caller(1);

    /// <summary>
    /// Every call gets a fresh unique subject, which Find relies on. Status 1 is used for drafts
    /// and Update for submitted requests. The date defaults to today, and the archive test passes
    /// one a year back. The method is internal so that FeatureTests can reuse it.
    /// </summary>
    internal static EmpTransactionDto Request(int type, int track, int status, DateTime? date = null) => new()
    {
        LocationCode = 1, EmployeeCode = 4, TransactionDate = date ?? DateTime.Today, TransactionDateHijri = "", TransactionTypeCode = type, Subject = TestDb.Unique("Leave"), Body = "3 days",
        PriorityDegreeCode = 3, EmpTransactionStatusCode = status, CreatedBy = 4, RoutingType = (int)EmpTransactionRoutings.System, TrackCode = track, NotificationUrl = "/AdminComm/EmpTransaction",
        TransactionFiles = [new EmpTransactionFileDto { FilePath = "form.txt", Content = "form"u8.ToArray() }], TransactionHistories = [],
    };

    /// <summary>
    /// Single throws unless exactly one request has the subject. Histories are loaded eagerly so
    /// they can still be read after the context is disposed.
    /// </summary>
    static DAL.TelleTor.Entities.AdminComm.AcEmpTransaction Find(string subject)
    {
        using var context = TestDb.Context();
        return context.ACEmpTransactions.Include(p => p.TransactionHistories).Single(p => p.Subject == subject);
    }

    /// <summary>
    /// The request code is padded to seven digits, so code 42 gives the folder 0000042.
    /// </summary>
    string Folder(int code) => Path.Combine(factory.Root, "erp_DC", "Branch1", "AC", "EmpTrans", code.ToString("0000000"));

    async Task<(int type, int track)> Track()
    {
        int type = await SeedMore.TransactionType(manager);
        Desk.Subscribe();
        return (type, await SeedMore.Track(manager, type));
    }

    /// <summary>J42: a draft request is created with its file, edited, found, read and deleted with its folder; a submitted one goes to the employee's manager (history, notification, mail) and cannot be deleted.</summary>
    [Fact]
    public async Task Requests_CreateEditSearchDelete()
    {
        var (type, track) = await Track();
        var draft = Request(type, track, 1);
        await employee.PostAsJsonAsync("/api/EmpTransaction", draft).Ok();
        int code = Find(draft.Subject).EmpTransactionCode;
        // Creating the draft writes the attached bytes into the request's own folder.
        Assert.Equal("form", File.ReadAllText(Path.Combine(Folder(code), "form.txt")));
        var read = await (await employee.GetAsync($"/api/EmpTransaction/{code}")).Read<EmpTransactionDto>();
        read.Body = "4 days";
        (read.TransactionHistories, read.TransactionFiles) = ([], [new EmpTransactionFileDto { EmpTransactionCode = code, FilePath = "form.txt" }]);
        await employee.PutAsJsonAsync($"/api/EmpTransaction/{code}", read).Ok();
        Assert.Equal("4 days", Find(draft.Subject).Body);
        var page = await (await employee.PostAsJsonAsync("/api/EmpTransaction/GetAllSearch", new EmpTransactionSearchDto { SrchLocationCode = 1, SrchUserCode = 4, SrchSubject = draft.Subject })).Read<PagingResult<EmpTransactionGridDto>>();
        Assert.Equal(code, page.Items.Single().EmpTransactionCode);
        Assert.Equal(draft.Subject, (await (await employee.GetAsync($"/api/EmpTransaction/GetTransactionMinDetail?id={code}")).Read<EmpTransactionMinDetailDto>()).Subject);
        await employee.DeleteAsync($"/api/EmpTransaction/{code}").Ok();
        // Deleting a draft also removes its folder from disk.
        Assert.False(Directory.Exists(Folder(code)));

        // A request submitted with status Update goes to step 1 of the track. It produces one
        // history row to user 3, a notification for user 3 and a mail.
        var submitted = Request(type, track, (int)EmpTransactionStatuses.Update);
        await employee.PostAsJsonAsync("/api/EmpTransaction", submitted).Ok();
        var saved = Find(submitted.Subject);
        Assert.Equal(3, saved.TransactionHistories.Single().ToUserCode);
        using (var context = TestDb.Context())
            Assert.Contains(context.NotificationUsers.Where(p => p.Notification.EntityCode == saved.EmpTransactionCode && p.Notification.NotificationTypeCode == (int)Codes.AddEmployeeTransaction), p => p.UserCode == 3);
        Assert.Contains(submitted.Subject, factory.Mail("dana@telletor.test", "Add Employee Transaction"));
        // Once submitted, the request can no longer be deleted, and the API answers 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await employee.DeleteAsync($"/api/EmpTransaction/{saved.EmpTransactionCode}")).StatusCode);
    }

    /// <summary>J43: the manager accepts (the request moves to the track's next step, the department manager); the department manager asks the manager for an update; then closes it.</summary>
    [Fact]
    public async Task Request_ThroughItsTrack()
    {
        var (type, track) = await Track();
        var request = Request(type, track, (int)EmpTransactionStatuses.Update);
        await employee.PostAsJsonAsync("/api/EmpTransaction", request).Ok();
        int code = Find(request.Subject).EmpTransactionCode;

        await manager.PostAsJsonAsync("/api/EmpTransaction/AcceptTransaction", new AcceptTransactionDto { EmpTransactionCode = code, RoutingType = (int)EmpTransactionRoutings.System, TrackCode = track, EmployeeCode = 4, Comment = "approved", NotificationUrl = "/AdminComm/EmpTransaction", Date = DateTime.Now }).Ok();
        // Acceptance by the manager moves the request to step 2, from user 3 to user 1.
        Assert.Contains(Find(request.Subject).TransactionHistories, p => p.FromUserCode == 3 && p.ToUserCode == 1 && p.StepNumber == 2);
        var histories = await (await departmentManager.GetAsync($"/api/EmpTransaction/GetEmpTransactionHistories_Read?transCode={code}")).Read<List<EmpTransactionHistoryDto>>();
        // The two history rows are the submission and the acceptance.
        Assert.Equal(2, histories.Count);
        // The track has two steps and the request now sits at step 2, so this is the last step.
        Assert.True((await (await departmentManager.GetAsync($"/api/EmpTransaction/GetTransactionDetail?id={code}&isReferral=true")).Read<EmpTransactionDetailDto>()).IsLastStepInTrack);

        await departmentManager.PostAsJsonAsync("/api/EmpTransaction/RequestUpdate", new UpdateTransactionDto { EmpTransactionCode = code, Comment = "add dates", NotificationUrl = "/AdminComm/EmpTransaction", Date = DateTime.Now.AddMinutes(1), EmpTransactionStatusCode = (int)EmpTransactionStatuses.Update, TransactionFiles = [] }).Ok();
        // Asking for an update sends the request back from the department manager to the manager,
        // with the given comment and a notification to user 3.
        Assert.Contains(Find(request.Subject).TransactionHistories, p => p.FromUserCode == 1 && p.ToUserCode == 3 && p.Comment == "add dates");
        using (var context = TestDb.Context())
            Assert.Contains(context.NotificationUsers.Where(p => p.Notification.EntityCode == code && p.Notification.NotificationTypeCode == (int)Codes.RequestUpdateEmployeeTransaction), p => p.UserCode == 3);
        await manager.PostAsJsonAsync("/api/EmpTransaction/UpdateTransaction", new AcceptTransactionDto { EmpTransactionCode = code, RoutingType = (int)EmpTransactionRoutings.System, TrackCode = track, EmployeeCode = 4, UserTypeCode = 3, Comment = "dates added", NotificationUrl = "/AdminComm/EmpTransaction" }).Ok();
        // The manager's update sends the request forward again, from user 3 to user 1, with status
        // InProgress.
        Assert.Contains(Find(request.Subject).TransactionHistories, p => p.FromUserCode == 3 && p.ToUserCode == 1 && p.Comment == "dates added" && p.EmpTransactionStatusCode == (int)EmpTransactionStatuses.InProgress);

        await departmentManager.GetAsync($"/api/EmpTransaction/CloseTransaction?id={code}&comment=done").Ok();
        // Closing is done with a GET carrying the id and comment, and the request ends with status
        // Close.
        Assert.Equal((int)EmpTransactionStatuses.Close, Find(request.Subject).EmpTransactionStatusCode);
    }

    /// <summary>J44 and J45: a request becomes a correspondence transaction (linked to it, files copied, the AC desk's users told, the request marked sent); last year's closed requests are found in the archive.</summary>
    [Fact]
    public async Task Request_ToTransaction_AndArchive()
    {
        var (type, track) = await Track();
        // The manager's desk supplies the AC authority and the letter that the request turns into.
        var desk = await Desk.Open(manager);
        var request = Request(type, track, (int)EmpTransactionStatuses.Update);
        await employee.PostAsJsonAsync("/api/EmpTransaction", request).Ok();
        int code = Find(request.Subject).EmpTransactionCode;

        // Prepare supplies the request's subject and the serial the letter must use.
        var prepared = await (await manager.GetAsync($"/api/EmpTransactionFeature/GetPrepareEmpTransactionReferral?id={code}&locationCode=1")).Read<PrepareEmpTransactionReferralDto>();
        Assert.Equal(request.Subject, prepared.EmpTransactionSubject);
        Assert.Equal("form.txt", (await (await manager.GetAsync($"/api/EmpTransactionFeature/GetEmpTransactionAttachments?empTransactionCode={code}")).Read<List<EmpTransactionFileDto>>()).Single().FilePath);
        var letter = desk.Letter(TransactionStatus.Exported, TestDb.Unique("From request"));
        (letter.EmpTransactionCode, letter.ACAuthorityCode, letter.TransactionSerial) = (code, desk.Ac, prepared.TransactionSerial);
        (letter.TransactionAuthorities, letter.CreationDate, letter.CreationDateHijri) = ([], DateTime.Today, "");
        await manager.PostAsJsonAsync("/api/EmpTransactionFeature/SaveEmpTransactionReferral", letter).Ok();
        var transaction = Desk.Find(letter.Subject);
        Assert.Equal(code, transaction.EmpTransactionCode);
        // Saving the letter marks the request as Referral, and the AC desk's user 3 is told to
        // export it.
        Assert.Equal((int)EmpTransactionStatuses.Referral, Find(request.Subject).EmpTransactionStatusCode);
        using (var context = TestDb.Context())
            Assert.Contains(context.NotificationUsers.Where(p => p.Notification.EntityCode == transaction.TransactionCode && p.Notification.NotificationTypeCode == (int)Codes.MailToAuthorityToExport), p => p.UserCode == 3);

        // A draft dated a year back is closed by the employee. It must appear in the archive,
        // while the request referred above, which is neither closed nor old, must not.
        var old = Request(type, track, 1, DateTime.Today.AddYears(-1));
        await employee.PostAsJsonAsync("/api/EmpTransaction", old).Ok();
        int oldCode = Find(old.Subject).EmpTransactionCode;
        await employee.GetAsync($"/api/EmpTransaction/CloseTransaction?id={oldCode}&comment=done").Ok();
        var archived = await (await employee.PostAsJsonAsync("/api/EmpTransactionArchive/GetEmpArchievedTransactions", new EmpTransactionSearchDto { SrchLocationCode = 1, SrchUserCode = 4 })).Read<PagingResult<EmpTransactionArchievedDto>>();
        Assert.Contains(archived.Items, p => p.EmpTransactionCode == oldCode);
        Assert.DoesNotContain(archived.Items, p => p.EmpTransactionCode == code);
    }
}
