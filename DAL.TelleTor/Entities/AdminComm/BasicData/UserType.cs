/*
 * Describes a user type with English and Arabic names and optional flags, plus collections of
 * track details and employee transactions that reference it.
 */
namespace DAL.TelleTor.Entities.AdminComm.BasicData;

using System.Collections.Generic;

/// <summary>
/// نوع المستخدم
/// </summary>
public class UserType
{
    public UserType()
    {
        AcTrackDetails = new HashSet<AcTrackDetail>();
    }

    public int UserTypeCode { get; set; }
    public string Name { get; set; }
    public string Arabic_Name { get; set; }
    public bool? HaveEmployee { get; set; }
    public int? OrganizationCategoryCode { get; set; }
    public bool? IsVisible { get; set; }

    public virtual ICollection<AcTrackDetail> AcTrackDetails { get; set; }
    /// <summary>
    /// Inverse of the UserTypeCode relationship mapped in AcEmpTransactionConfig.
    /// </summary>
    public virtual ICollection<AcEmpTransaction> AcEmpTransactions { get; set; }
}
