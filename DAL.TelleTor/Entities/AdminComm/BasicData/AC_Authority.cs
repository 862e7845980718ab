/*
 * Describes an authority: its serials, names, location, kind, active flag, short name, optional
 * level and department code. It carries navigations to its location, its users and its transaction
 * links. None of its collections are initialized, so each is null until assigned or loaded and
 * must be created before anything is added.
 */
#nullable disable
using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AC_Authority
    {

        public int AuthorityCode { get; set; }
        public string AuthoritySerial { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public byte LocationCode { get; set; }
        public byte AuthorityKind { get; set; }
        public string ExternalAuthoritySerial { get; set; }
        public bool IsActive { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// Nullable&lt;byte&gt; is the same as byte?, so the level is either absent or between 0
        /// and 255.
        /// </summary>
        public Nullable<byte> AuthorityLevel { get; set; }
        public string DepartmentCode { get; set; }

        public virtual Location LocationCodeNavigation { get; set; }
        public virtual ICollection<SecurityUserAuthority> SecurityUserAuthorities { get; set; }
        public virtual ICollection<TransactionAuthorityImage> AcTransactionAuthorityImages { get; set; }
        public virtual ICollection<AcTransactionAuthority> AcTransactionAuthorities { get; set; }
        /// <summary>
        /// There are two history collections because AcTransactionHistory refers to an authority
        /// twice, once as export authority and once as release authority.
        /// </summary>
        public virtual ICollection<AcTransactionHistory> TransactionHistoryAuthorityExport { get; set; }
        public virtual ICollection<AcTransactionHistory> TransactionHistoryAuthorityRelease { get; set; }
    }
}
