/*
 * Tracks one user's copy of a notification: read, opened and action flags, and a reading date that
 * stays null until it is set.
 */
using System;

namespace DAL.TelleTor.Entities
{
    public class NotificationUser
    {
        public int NotificationUserCode { get; set; }
        public int NotificationCode { get; set; }
        public int UserCode { get; set; }
        public bool IsReaded { get; set; }
        public bool IsOpened { get; set; }
        public bool ActionTaken { get; set; }
        public DateTime? ReadingDate { get; set; }

        public virtual Notification Notification { get; set; }
    }
}
