/*
 * Lookup of priority degrees with names, a duration and its byte unit, a colour and optional
 * reminder settings. Only AcTransactions is initialized, so AcEmpTransactions is null until
 * assigned or loaded.
 */
#nullable disable
using DALTATO.Dapper;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcPriorityDegree
    {
        public AcPriorityDegree()
        {
            AcTransactions = new HashSet<AcTransaction>();
        }

        public int PriorityDegreeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int Duration { get; set; }
        /// <summary>
        /// Read together with Duration; as a byte it holds 0 to 255.
        /// </summary>
        public byte DurationType { get; set; }
        public string DegreeColor { get; set; }
        /// <summary>
        /// Each reminder field is an optional int, so a degree can exist with no reminder settings
        /// at all.
        /// </summary>
        public int? TransactionReminderTime { get; set; }
        public int? ReminderTimeDurationType { get; set; }
        public int? ReminderTimeDuration { get; set; }
        public int? ReminderTypeRepeat { get; set; }
        public int? ReminderDurationRepeat { get; set; }
        public int? CalculationOfReminderDuration { get; set; }

        public virtual ICollection<AcTransaction> AcTransactions { get; set; }
        public virtual ICollection<AcEmpTransaction> AcEmpTransactions { get; set; }
    }
}
