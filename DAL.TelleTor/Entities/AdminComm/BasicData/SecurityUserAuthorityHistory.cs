/*
 * Stores a row tied to one SecurityUserAuthority, repeating its user, authority, default flag and
 * dates under its own key.
 */
namespace DAL.TelleTor.Entities.AdminComm.BasicData;

using SharedKernel.Global.Entities;
using System;

public class SecurityUserAuthorityHistory
{
    public int SecurityUserAuthorityHistoryCode { get; set; }
    public int SecurityUserAuthorityCode { get; set; }
    public int SecurityUserCode { get; set; }
    public int AuthorityCode { get; set; }
    public bool? IsDefault { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// Unlike the parent, CreatedBy and CreationDate are non-nullable here.
    /// </summary>
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }

    public virtual SecurityUserAuthority SecurityUserAuthorityCodeNavigation { get; set; }
}
