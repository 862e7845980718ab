using System.Net.Http.Json;
using DAL.TelleTor.Entities;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;

namespace TelleTor.Tests;

/// <summary>
/// A correspondence desk at location 1: a sender authority held by user 1, a recipient held by
/// user 2, an AC authority held by user 3; every user takes every kind of mail.
/// </summary>
public class Desk
{
    public int Sender, Recipient, Ac;

    public static async Task<Desk> Open(HttpClient client, string database = "TelleTor")
    {
        var desk = new Desk { Sender = await Seed.Authority(client), Recipient = await Seed.Authority(client), Ac = await Seed.Authority(client, kind: 2) };
        await Seed.AssignUser(client, 1, desk.Sender);
        await Seed.AssignUser(client, 2, desk.Recipient);
        await Seed.AssignUser(client, 3, desk.Ac);
        Subscribe(database);
        return desk;
    }

    /// <summary>Every user takes every kind of mail.</summary>
    public static void Subscribe(string database = "TelleTor")
    {
        using var context = TestDb.Context(database);
        var subscribed = context.SecurityUserEmailNotification.Select(p => new { p.SecurityUserCode, p.EmailTemplateTypeCode }).ToList();
        foreach (int user in new[] { 1, 2, 3, 4 })
            foreach (int type in Enumerable.Range(1, 40).Where(t => !subscribed.Any(s => s.SecurityUserCode == user && s.EmailTemplateTypeCode == t)))
                context.SecurityUserEmailNotification.Add(new SecurityUserEmailNotification { SecurityUserCode = user, EmailTemplateTypeCode = type });
        context.SaveChanges();
    }

    /// <summary>A letter from the sender to the recipient, through the AC authority, with one attached file.</summary>
    public TransactionSaveDto Letter(byte status, string subject = null) => new()
    {
        LocationCode = 1, AuthorityCode = Sender, CreatedBy = 1, Subject = subject ?? TestDb.Unique("Letter"), Body = "<p>Body</p>", PriorityDegreeCode = 3,
        TransactionDate = DateTime.Today, TransactionDateHijri = SharedKernel.Global.Helper.DateUtilities.ConvertDateToHijri(DateTime.Today), TransactionStatusCode = status, IsMainLocation = true, MainLocationCode = 1, CurrentUserLocationCode = 1,
        AuthorityExportCode = Ac, UserAuthorityCode = Sender, TransactionAuthorities = [new TransactionAuthorityDto { AuthorityCode = Recipient, NeedReply = true }],
        TransactionHistories = [], TransactionFiles = [new TransactionFileDto { FilePath = "letter.txt", Content = "letter"u8.ToArray() }],
    };

    public static DAL.TelleTor.Entities.AdminComm.AcTransaction Find(string subject, string database = "TelleTor")
    {
        using var context = TestDb.Context(database);
        return context.AcTransactions.Single(p => p.Subject == subject);
    }
}

public static class DeskExtensions
{
    /// <summary>The AC desk numbers a letter from the sender and distributes it to the recipient, and to a second one if named (J18); returns its code.</summary>
    public static async Task<int> Registered(this Desk desk, HttpClient ac, string subject = null, string database = "TelleTor", int? secondRecipient = null)
    {
        var letter = desk.Letter(BLL.TelleTor.TransactionStatus.Closed, subject);
        if (secondRecipient != null) letter.TransactionAuthorities.Add(new TransactionAuthorityDto { AuthorityCode = secondRecipient.Value, NeedReply = true });
        letter.TransactionSerial = 800000 + Random.Shared.Next(99999);
        letter.TransactionYear = (byte)(DateTime.Today.Year % 100);
        letter.UserAuthorityCode = desk.Ac;
        await ac.PostAsJsonAsync("/api/OutgoingTransaction/AddACOutgoingTransaction", letter).Ok();
        return Desk.Find(letter.Subject, database).TransactionCode;
    }

    /// <summary>The AC desk refers the transaction on to the authority (J22).</summary>
    public static async Task Referred(this Desk desk, HttpClient ac, int transaction, int authority)
    {
        var referral = desk.Letter(BLL.TelleTor.TransactionStatus.Export);
        (referral.TransactionCode, referral.TransactionSerial, referral.TransactionYear) = (transaction, 800000 + Random.Shared.Next(99999), (byte)(DateTime.Today.Year % 100));
        (referral.ACAuthorityCode, referral.UserAuthorityCode, referral.CreationDate, referral.CreationDateHijri) = (desk.Ac, desk.Ac, DateTime.Today, "");
        referral.TransactionAuthorities = [new TransactionAuthorityDto { TransactionCode = transaction, AuthorityCode = authority, NeedReply = true }];
        await ac.PostAsJsonAsync("/api/IncomingTransaction/SaveReferralTransaction", referral).Ok();
    }

    public static TransactionSearch Inbox(int authority) => new() { MyAuthoritiesIdz = [authority], LocationCode = 1, SrchACMode = 27, UserAuthorityCode = authority };
}
