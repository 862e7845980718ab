/*
 * Links a security user to an AC_Authority, with an optional default flag and start and end dates,
 * audit and deletion fields, and a collection of history rows that repeat those values.
 */
namespace DAL.TelleTor.Entities.AdminComm.BasicData;

using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

/// <summary>
/// جدول ربط الصلاحيات مع تاريخ
/// </summary>
public class SecurityUserAuthority
{
    /// <summary>
    /// Starts the history collection as an empty HashSet so new instances need no null check and
    /// entries can be added before EF Core loads any.
    /// </summary>
    public SecurityUserAuthority()
    {
        SecurityUserAuthorityHistories = new HashSet<SecurityUserAuthorityHistory>();
    }

    public int SecurityUserAuthorityCode { get; set; }
    public int SecurityUserCode { get; set; }
    public int AuthorityCode { get; set; }
    public bool? IsDefault { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public bool NotificationSent { get; set; }
    public int? CreatedBy { get; set; }
    public DateTime? CreationDate { get; set; }
    public bool IsDeleted { get; set; }
    public int? DeletedBy { get; set; }
    public DateTime? DeletedDate { get; set; }

    public virtual AC_Authority AuthorityCodeNavigation { get; set; }
    public virtual SecurityUser SecurityUserCodeNavigation { get; set; }
    public virtual ICollection<SecurityUserAuthorityHistory> SecurityUserAuthorityHistories { get; set; }
}
