/*
 * Links one stored file path to an employee transaction by its code, with navigation back to that
 * transaction.
 */
using System;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcEmpTransactionFile
    {
        public int EmpTransactionFileCode { get; set; }
        public int EmpTransactionCode { get; set; }
        public String FilePath { get; set; }

        public virtual AcEmpTransaction EmpTransactionCodeNavigation { get; set; }

    }
}
