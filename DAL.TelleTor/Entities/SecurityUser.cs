/*
 * Maps a security user account. It holds the group, login name and password, active and admin
 * flags, UI language and skin, names, email and mail-notification choice, and image and signature
 * paths. It also holds an optional employee, user type, default menu and storage limit, plus a
 * security level.
 */
using System.ComponentModel.DataAnnotations;

namespace DAL.TelleTor.Entities;

public class SecurityUser
{
    /// <summary>
    /// [Key] explicitly names SecurityUserCode as the Entity Framework primary key.
    /// </summary>
    [Key]
    public int SecurityUserCode { get; set; }

    public int SecurityGroupCode { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    public bool IsActive { get; set; }

    public bool IsAdmin { get; set; }

    public string Lang { get; set; }

    public string Skin { get; set; }

    public string Name { get; set; }

    public string Arabic_Name { get; set; }

    public bool IsEditable { get; set; }

    public string Email { get; set; }

    public bool RecieveEmailNotifications { get; set; }

    public string UserImage { get; set; }

    public int? EmployeeCode { get; set; }

    public int? UserTypeCode { get; set; }

    public int? DefaultMenuCode { get; set; }

    public int? MaxStorageSize { get; set; }

    public int SecurityLevel { get; set; }

    public string SignaturePhoto { get; set; }
    public bool RecruitResponsibleInterview { get; set; }

    public virtual SharedKernel.Global.Entities.Employee EmployeeCodeNavigation { get; set; }
}
