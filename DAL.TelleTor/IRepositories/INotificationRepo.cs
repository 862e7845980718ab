/*
 * Declares storage for notifications and their per-user rows: marking one read by a user at a
 * date, flagging action taken or closed, and resolving a notification's entity code, type or
 * record.
 */
using DAL.TelleTor.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories
{
    public interface INotificationRepo<Notification> : IDisposable
    {
        IQueryable<Notification> GetAllQueryable();
        IQueryable<NotificationUser> GetAllNotificationUsersQueryable();
        /// <summary>
        /// Takes several notification types at once, so one call covers any of them for the entity.
        /// </summary>
        int GetNotificationCodeByEntityCodeAndType(int entityCode, int[] notificationType);
        void MarkAsRead(int id, int userCode, DateTime readingDate);
        /// <summary>
        /// The type code is optional and defaults to null.
        /// </summary>
        void UpdateNotificationActionTaken(int entityCode, int authorityCode, int? notificationTypeCode = null);
        int? GetNotificationEntityCode(int notificationCode);
        int GetNotificationTypeCodeByCode(int notificationCode);
        void UpdateNotificationClosed(int entityCode, List<int> transReplyCodes);
        Notification GetNotificationByCode(int notificationCode);
    }
}
