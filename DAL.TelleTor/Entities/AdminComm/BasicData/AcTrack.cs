/*
 * Defines a named track for one transaction type. The constructor creates an empty AC_TrackDetail
 * set for its steps, while AcEmpTransactions starts null until assigned or loaded.
 */
#nullable disable
using DALTATO.Dapper;
using DALTATO.ExtensionMethods;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTrack
    {
        public AcTrack()
        {
            AC_TrackDetail = new HashSet<AcTrackDetail>();
        }

        public int TrackCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int TransactionTypeCode { get; set; }
        
        public virtual  AcTransactionType TransactionTypeCodeNavigation { get; set; }
        public virtual ICollection<AcTrackDetail> AC_TrackDetail { get; set; }
        public virtual ICollection<AcEmpTransaction> AcEmpTransactions { get; set; }
    }
}
