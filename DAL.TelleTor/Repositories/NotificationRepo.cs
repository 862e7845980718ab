/*
 * Reads notifications and updates their per-user read, action and closed flags through the
 * context. The update methods load the matching rows, change them in memory and mark them
 * Modified, and they reach the database only when the context saves. Modified state makes every
 * column of those rows part of the update.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.IRepositories;
using Microsoft.EntityFrameworkCore;
using DALTATO.ExtensionMethods;

namespace DAL.TelleTor.Repositories;

public class NotificationRepo : INotificationRepo<Notification>, IDisposable
{
    private TelleTorContext? _context;

    #region initialization

    public NotificationRepo(TelleTorContext context)
    {
        _context = context;
    }

    #endregion

    #region Dispose

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing) return;
        if (_context == null) return;
        _context.Dispose();
        _context = null;
    }

    #endregion

    #region APIS

    /// <summary>
    /// Picks the highest notification code for the entity among the given types, or 0 when none
    /// match.
    /// </summary>
    public int GetNotificationCodeByEntityCodeAndType(int entityCode, int[] notificationType)
    {
        var notification = _context.Notifications
            .Where(p => p.EntityCode == entityCode && notificationType.Contains(p.NotificationTypeCode))
            .OrderByDescending(p => p.NotificationCode)
            .FirstOrDefault();

        return notification?.NotificationCode ?? 0;
    }

    public Notification GetNotificationByCode(int notificationCode)
    {
        return _context.Notifications.Where(p => p.NotificationCode == notificationCode).FirstOrDefault();
    }

    /// <summary>
    /// Only this user's rows for the notification change, and the caller supplies the reading time.
    /// </summary>
    public void MarkAsRead(int id, int userCode, DateTime readingDate)
    {
        var notificationUsers = _context.NotificationUsers
            .Where(p => p.NotificationCode == id && p.UserCode == userCode).ToList();

        foreach (var notificationUser in notificationUsers)
        {
            notificationUser.IsReaded = true;
            notificationUser.IsOpened = true;
            notificationUser.ReadingDate = readingDate;
            _context.Entry(notificationUser).State = EntityState.Modified;
        }
    }

    /// <summary>
    /// Finds every user holding the authority, then takes their rows for this entity that are not
    /// yet actioned, and only rows of this type when one is given. Those rows are marked actioned,
    /// read and opened at the local current time.
    /// </summary>
    public void UpdateNotificationActionTaken(int entityCode, int authorityCode, int? notificationTypeCode)
    {
        var userCodes = _context.SecurityUserAuthorities
            .Where(x => x.AuthorityCode == authorityCode).Select(x => x.SecurityUserCode).ToList();
        var notificationUsers = _context.NotificationUsers
            .Where(p => userCodes.Contains(p.UserCode) && p.ActionTaken == false)
            .WhereIf(notificationTypeCode.HasValue, w => w.Notification.NotificationTypeCode == notificationTypeCode)
            .Where(w => w.Notification.EntityCode == entityCode).ToList();

        foreach (var notificationUser in notificationUsers)
        {
            notificationUser.ActionTaken = true;
            notificationUser.IsReaded = true;
            notificationUser.IsOpened = true;
            notificationUser.ReadingDate = DateTime.Now;
            _context.Entry(notificationUser).State = EntityState.Modified;
        }
    }

    public IQueryable<NotificationUser> GetAllNotificationUsersQueryable()
    {
        return _context.NotificationUsers.AsQueryable();
    }

    public IQueryable<Notification> GetAllQueryable()
    {
        return _context.Notifications.AsQueryable();
    }

    /// <summary>
    /// Null when no notification has that code, or when its entity code is null.
    /// </summary>
    public int? GetNotificationEntityCode(int notificationCode)
    {
        return _context.Notifications.Where(p => p.NotificationCode == notificationCode).Select(p => p.EntityCode).FirstOrDefault();
    }

    public int GetNotificationTypeCodeByCode(int notificationCode)
    {
        // Returns 0 when the code is not found.
        return _context.Notifications.Where(p => p.NotificationCode == notificationCode).Select(p => p.NotificationTypeCode).FirstOrDefault();
    }

    /// <summary>
    /// Closes the entity's own notifications together with those whose entity code is in the reply
    /// list. An empty list closes only the entity's own notifications.
    /// </summary>
    public void UpdateNotificationClosed(int entityCode, List<int> transReplyCodes)
    {
        var notifications = _context.Notifications.Where(p => p.EntityCode == entityCode || transReplyCodes.Contains(p.EntityCode!.Value)).ToList();

        foreach (var notification in notifications)
        {
            notification.IsClosed = true;
            _context.Entry(notification).State = EntityState.Modified;
        }
    }

    #endregion
}
