/*
 * Holds one notification: its type, text, creator, optional entity code, link and closed flag,
 * plus the per-user delivery rows in NotificationUsers.
 */
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities
{
    public class Notification
    {
        /// <summary>
        /// The list is created here, so recipients can be added to a new notification straight away
        /// without a null check.
        /// </summary>
        public Notification()
        {
            NotificationUsers = new List<NotificationUser>();
        }

        public int NotificationCode { get; set; }
        public int NotificationTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public int? EntityCode { get; set; }
        public string NotificationUrl { get; set; }
        public bool IsClosed { get; set; }

        public virtual List<NotificationUser> NotificationUsers { get; set; }
    }
}
