/*
 * Bundles a reduced transaction view with its track detail list; both start null.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm
{
    public class UpdateTransactionCustomDataDto
    {
        public List<TrackDetailDto> TrackDetailList { get; set; }
        public EmpTransactionMinDetailDto EmpTransactionDetail { get; set; }
    }
}
