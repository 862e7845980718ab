/*
 * Lookup of decision types with a serial and names. The constructor creates an empty AcDecisions
 * set so decisions can be added without a null check.
 */
#nullable disable
using DALTATO.Dapper;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcDecisionType
    {
        public AcDecisionType()
        {
            AcDecisions = new HashSet<AcDecision>();
        }

        public int DecisionTypeCode { get; set; }
        public string DecisionTypeSerial { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }


        public virtual ICollection<AcDecision> AcDecisions { get; set; }
    }
}
