/*
 * Decision-to-location link holding only codes, with no name or selection flag.
 */
namespace Models.TelleTor.AdminComm
{
    public class DecisionLocationSaveDto
    {
        public int DecisionLocationCode { get; set; }
        public byte LocationCode { get; set; }
        public int DecisionCode { get; set; }

    }
}
