/*
 * Lookup row for an employee transaction status, with English and Arabic names and a colour
 * string, navigable to the transactions and history entries that use it.
 */
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcEmpTransactionStatus
    {
        /// <summary>
        /// Both collections start as empty HashSets, so a new instance can be added to without a
        /// null check.
        /// </summary>
        public AcEmpTransactionStatus()
        {
            AcEmpTransactionHistories = new HashSet<AcEmpTransactionHistory>();
            AcEmpTransactions = new HashSet<AcEmpTransaction>();
        }

        public int EmpTransactionStatusCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string StatusColor { get; set; }

        public virtual ICollection<AcEmpTransactionHistory> AcEmpTransactionHistories { get; set; }

        public virtual ICollection<AcEmpTransaction> AcEmpTransactions { get; set; }
    }
}
