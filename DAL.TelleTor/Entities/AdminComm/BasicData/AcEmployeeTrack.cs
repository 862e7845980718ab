/*
 * Assigns an employee to a track for one transaction type. TrackCode is nullable, so a row can
 * name a transaction type with no track.
 */
#nullable disable
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcEmployeeTrack
    {

        public int EmployeeTrackCode { get; set; }
        public int EmployeeCode { get; set; }
        public int TransactionTypeCode { get; set; }
        public int? TrackCode { get; set; }

        public virtual AcTransactionType TransactionTypeCodeNavigation { get; set; }
        public virtual Employee EmployeeCodeNavigation { get; set; }
        public virtual AcTrack TrackCodeNavigation { get; set; }
    }
}
