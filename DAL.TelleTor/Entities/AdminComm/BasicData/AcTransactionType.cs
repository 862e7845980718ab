/*
 * Lookup of transaction types with names and an IsTrackRequired flag. The constructor creates
 * AcTracks and AcEmployeeTracks empty, while AcEmpTransactions stays null until assigned or
 * loaded.
 */
#nullable disable
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcTransactionType
    {

        public AcTransactionType()
        {
            AcTracks = new HashSet<AcTrack>();
            AcEmployeeTracks = new HashSet<AcEmployeeTrack>();
        }

        public int TransactionTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsTrackRequired { get; set; }

        public virtual ICollection<AcTrack> AcTracks { get; set; }
        public virtual ICollection<AcEmployeeTrack> AcEmployeeTracks { get; set; }
        public virtual ICollection<AcEmpTransaction> AcEmpTransactions { get; set; }
    }
}
