/*
 * Holds one decision record as plain properties: codes, serials, Gregorian dates with Hijri date
 * strings, subject, body, draft flag and audit fields. It also has navigation properties to its
 * authority, its decision type, and the creating and modifying users, plus child collections of
 * locations, authorities and files.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcDecision
    {
        public int DecisionCode { get; set; }
        public byte LocationCode { get; set; }
        public int AuthorityCode { get; set; }
        public string DecisionSerial { get; set; }
        /// <summary>
        /// This is a byte, so the year can only be 0 through 255.
        /// </summary>
        public byte DecisionYear { get; set; }
        public string DecisionTypeSerial { get; set; }
        public DateTime DecisionDate { get; set; }
        public string DecisionDateHijri { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int DecisionTypeCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        /// <summary>
        /// The modification fields are nullable, unlike the creation fields, so a record can exist
        /// with no modifier.
        /// </summary>
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public bool IsDraft { get; set; }

        public virtual AC_Authority AuthorityCodeNavigation { get; set; }
        public virtual AcDecisionType DecisionTypeCodeNavigation { get; set; }
        /// <summary>
        /// No constructor starts these collections, so they are null on a new instance unless they
        /// are assigned or loaded.
        /// </summary>
        public virtual ICollection<Ac_DecisionLocation> DecisionLocations { get; set; }
        public virtual ICollection<AC_DecisionAuthority> DecisionAuthorities { get; set; }
        public virtual ICollection<Ac_DecisionFile> DecisionFiles { get; set; }

        public virtual SecurityUser CreatedByNavigation { get; set; }
        public virtual SecurityUser ModifiedByNavigation { get; set; }
    }
}
