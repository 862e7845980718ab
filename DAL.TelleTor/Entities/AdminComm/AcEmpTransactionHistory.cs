/*
 * Logs one status step of an employee transaction: the status set, the sending user, an optional
 * receiving user, the change date, and an optional comment and step number.
 */
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcEmpTransactionHistory
    {
        public int EmpTransactionHistoryCode { get; set; }
        public int EmpTransactionCode { get; set; }
        public int EmpTransactionStatusCode { get; set; }
        public int FromUserCode { get; set; }
        public DateTime ChangeDate { get; set; }
        public string ChangeDateHijri { get; set; }
        public int? ToUserCode { get; set; }
        public string Comment { get; set; }
        public bool? IsVisible { get; set; }
        public int? StepNumber { get; set; }
        /// <summary>
        /// IsVisible and IsRecieved are nullable booleans, so each can be true, false or unset.
        /// ReceivingDate and its Hijri string stay null when no receipt is stored.
        /// </summary>
        public bool? IsRecieved { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string ReceivingDateHijri { get; set; }

        public virtual AcEmpTransaction EmpTransactionCodeNavigation { get; set; }

        public virtual AcEmpTransactionStatus EmpTransactionStatusCodeNavigation { get; set; }

        public virtual SecurityUser FromUserCodeNavigation { get; set; }

        public virtual SecurityUser ToUserCodeNavigation { get; set; }

    }
}
