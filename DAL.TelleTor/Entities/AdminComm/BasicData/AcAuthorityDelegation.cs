/*
 * Records a delegation from DelegatorAuthorityCode to AuthorityCode over a span from FromDate to
 * ToDate, with a row status code and audit fields. Both authority codes and both user codes have
 * their own navigations.
 */
#nullable disable
using DALTATO.Dapper;
using System;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcAuthorityDelegation
    {

        public int DelegationCode { get; set; }
        public int AuthorityCode { get; set; }
        public int DelegatorAuthorityCode { get; set; }
        public System.DateTime FromDate { get; set; }
        public System.DateTime ToDate { get; set; }
        public int RowStatusCode { get; set; }
        public int CreatedBy { get; set; }
        public System.DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        /// <summary>
        /// Nullable&lt;int&gt; and Nullable&lt;DateTime&gt; are int? and DateTime?, so the
        /// modification fields stay null until set.
        /// </summary>
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }

        public virtual AC_Authority AuthorityCodeNavigation { get; set; }
        public virtual SecurityUser CreatedByNavigation { get; set; }
        public virtual AC_Authority DelegatorAuthorityCodeNavigation { get; set; }
        public virtual SecurityUser ModifiedByNavigation { get; set; }
    }
}
