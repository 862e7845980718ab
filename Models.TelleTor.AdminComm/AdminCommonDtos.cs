/*
 * Shared data-transfer classes: a file payload, a generic lookup entry, a location, a notification
 * summary, and a user account in full and short forms. They are auto-property bags with no
 * behaviour. SecurityUserDto links to an EmployeeDto from the shared kernel namespace.
 */
using System;
using SharedKernel.Global.Dto;

namespace Models.TelleTor
{
    /// <summary>
    /// Carries a file as a path, as raw bytes, or as both. Both are nullable and nothing here
    /// requires either one. FileCode is nullable while EntityCode is always present as an int.
    /// </summary>
    public class CommonSaveFileDto
    {
        public int? FileCode { get; set; }
        public int EntityCode { get; set; }
        public string? FilePath { get; set; }
        public byte[]? Content { get; set; }
    }

    /// <summary>
    /// Generic lookup row with three code forms (int, long and string) plus English and Arabic
    /// names, a colour and a date. One type can therefore serve lookups keyed in different ways.
    /// </summary>
    public class LookupDto
    {
        public int LookupCode { get; set; }
        public string? LookupName { get; set; }
        public string? LookupNameAr { get; set; }
        public string? Color { get; set; }
        public DateTime Date { get; set; }
        public long LookupLongCode { get; set; }
        public string? LookUpCodeStr { get; set; }

    }

    public class LocationDto
    {
        /// <summary>
        /// A byte code, so at most 256 distinct values. It matches the byte LocationCode in the
        /// archived transaction and decision classes.
        /// </summary>
        public byte LocationCode { get; set; }
        public string Name { get; set; } = null!;
        public string Arabic_Name { get; set; } = null!;
        public string? LocationLogo { get; set; }
    }

    public class NotificationDto
    {
        public int NotificationCode { get; set; }
        public int NotificationTypeCode { get; set; }
        public string? Subject { get; set; }
        public int NotificationsCount { get; set; }

    }

    public class SecurityUserDto
    {
        public int? SecurityUserCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public string UserName { get; set; } = null!;
        /// <summary>
        /// Nullable, so a user record can be carried without a password.
        /// </summary>
        public string? Password { get; set; }
        public bool IsActive { get; set; }
        public bool IsAdmin { get; set; }
        public string Lang { get; set; } = null!;
        public string? MobileLang { get; set; }
        public string? Skin { get; set; }
        public string Name { get; set; } = null!;
        public string Arabic_Name { get; set; } = null!;
        public string? UserImage { get; set; }
        public string? ImagePath { get; set; }
        public bool IsEditable { get; set; }
        public string? SecurityGroupName { get; set; }
        public string? SignaturePhoto { get; set; }
        public string? Email { get; set; }
        public bool RecieveEmailNotifications { get; set; }
        public int? EmployeeCode { get; set; }
        public int? UserTypeCode { get; set; }
        public string? EmployeeName { get; set; }
        public string? UserTypeName { get; set; }
        public int? DefaultMenuCode { get; set; }
        public int? MaxStorageSize { get; set; }
        public int SecurityLevel { get; set; }
        public bool IsFirstLogin { get; set; }
        public DateTime? HiringDate { get; set; }
        public bool IsHr { get; set; }
        public string? Message { get; set; }
        public bool ShowURLSetup { get; set; }
        public bool RecieveWhatsAppNotifications { get; set; }
        public string? Mobile { get; set; }
        public bool AttendanceByProject { get; set; }
        public Boolean RecruitResponsibleInterview { get; set; }
        /// <summary>
        /// Despite the Is prefix this is a string, not a bool, and it starts as null through null!.
        /// </summary>
        public string IsVerificationLevelAtLogin { get; set; } = null!;
        public int? ClientUserCode { get; set; }
        public bool IsGeneral { get; set; }
        public int? PrivilageFromUserCode { get; set; }
        public bool AttendByMobile { get; set; }
        public string? MobileSkin { get; set; }
        public string? AppConnectionString { get; set; }
        public int? DefaultBranchId { get; set; }

        /// <summary>
        /// The status is held as a byte, with a separate string form in RandomPasswordStatusStr;
        /// nothing here derives one from the other.
        /// </summary>
        public byte RandomPasswordStatus { get; set; }
        public string? RandomPasswordStatusStr { get; set; }

        /// <summary>
        /// Virtual, so a derived class may override it; it is nullable and starts null.
        /// </summary>
        public virtual EmployeeDto? Employee { get; set; }
    }

    /// <summary>
    /// Short user view holding only the user and group codes, the login name and the two display
    /// names.
    /// </summary>
    public class SecurityUserDetailDto
    {
        public int? SecurityUserCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public string UserName { get; set; } = null!;
        public string Name { get; set; } = null!;
        public string Arabic_Name { get; set; } = null!;
    }

}
