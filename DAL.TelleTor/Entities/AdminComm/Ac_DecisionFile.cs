/*
 * Stores the path of one file attached to a decision, keyed by DecisionCode.
 */
#nullable disable
namespace DAL.TelleTor.Entities.AdminComm
{
    public class Ac_DecisionFile
    {
        public int DecisionFileCode { get; set; }
        public int DecisionCode { get; set; }
        public string FilePath { get; set; }

        public virtual AcDecision DecisionCodeNavigation { get; set; }
    }
}
