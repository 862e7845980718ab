#nullable disable
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    /// <summary>
    /// Lookup table that groups transactions by category.
    /// </summary>
    public class AcTransactionCategory
    {
        public AcTransactionCategory()
        {
            AcTransactions = new HashSet<AcTransaction>();
        }

        public int TransactionCategoryCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }

        public virtual ICollection<AcTransaction> AcTransactions { get; set; }
    
    }
}
