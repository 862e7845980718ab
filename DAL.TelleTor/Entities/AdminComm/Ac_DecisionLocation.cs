/*
 * Links a decision to a location. LocationCode is a byte, so codes run from 0 to 255.
 */
#nullable disable
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class Ac_DecisionLocation
    {
        public int DecisionLocationCode { get; set; }
        public byte LocationCode { get; set; }
        public int DecisionCode { get; set; }

        public virtual AcDecision DecisionCodeNavigation { get; set; }
        public virtual Location LocationCodeNavigation { get; set; }
    }
}
