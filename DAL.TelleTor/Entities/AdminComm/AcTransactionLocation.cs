/*
 * Links a transaction to a location. LocationCode is a byte like AcTransaction.LocationCode, so
 * codes run from 0 to 255.
 */
#nullable disable
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcTransactionLocation
    {
        public int TransactionLocationCode { get; set; }
        public int TransactionCode { get; set; }
        public byte LocationCode { get; set; }

        public virtual Location Location { get; set; }
        public virtual AcTransaction AC_Transaction { get; set; }
    }
}
