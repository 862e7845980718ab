using SharedKernel.TelleTor;

namespace BLL.TelleTor
{
    /// <summary>
    /// Codes of AC_TransactionStatus, the one table that transactions, their history rows and their
    /// replies take their status from (the migration ships its rows). Names that share a code share
    /// its meaning, as AcCommonFunctions reads the codes: 1 and 6 wait on the item's own authority,
    /// 2 on the AC authority, 3 on the CEO, 4 and 7 on the authority it went to; 5 is closed.
    /// </summary>
    public static class TransactionStatus
    {
        public const byte Draft = 1, Rejected = 1, Correction = 1;
        public const byte Send = 2, Incoming = 2, inPlanning = 2;
        public const byte Issued = 3, inMinute = 3;
        public const byte Performed = 4;
        public const byte Closed = 5, ClosedAndArchived = 5;
        public const byte New = 6, Pending = 6;
        public const byte Referred = 7, PostPoned = 7;
        public const byte Skipped = 8;
        public const byte Export = 9;
        public const byte ClosedAndFiled = 10;
        public const byte PendingOnAuthority = 11;
        public const byte UnderReply = 12;
        public const byte Completed = 13;
        public const byte Stopped = 14;
        public const byte Canceled = 15;
        public const byte Delivered = 16;
        public const byte Exported = 17;
    }

    /// <summary>Reply statuses, from the same AC_TransactionStatus table.</summary>
    public enum TransactionReplyHistoryStatusCode
    {
        Refused = TransactionStatus.Rejected, Approved = TransactionStatus.Send, ToDepartment = TransactionStatus.Performed,
        New = TransactionStatus.New, IsRecieved = TransactionStatus.Referred,
    }

    public static class AcReplyStatus
    {
        public const int Opened = 20, Ignored = 21;
    }

    public static class AcReplyStatus_e
    {
        public const int ResponseModified = 22;
    }

    public static class Constants
    {
        public enum LanguageType { Arabic = SharedKernel.Global.Languages.Arabic }
        public enum TransactionStatus { CancelledUser = BLL.TelleTor.TransactionStatus.Canceled }
    }

    /// <summary>AC_Authority.AuthorityKind codes; 1..3 are the DAL's AuthoritiesKind (CEO, AC, other).</summary>
    public static class AuthorityKind
    {
        public const byte Ceo = 1, Ceo_Authority = 1;
        public const byte Ac_Authority = 2, AdminCommunication = 2, FatherAuthority = 2;
        public const byte Department = 3, StaffAuthority = 3;
        public const byte Internal = 4;
        public const byte Manager = 5;
    }

    public static class AuthorityKinds
    {
        public const byte OtherEntities = AuthorityKind.Department;
    }

    public enum AuthorityLevel : byte { PrimaryAccountant = 1 }

    /// <summary>Notification.NotificationTypeCode values: the e-mail template type a notification was made from.</summary>
    public enum NotificationTypes
    {
        Send = EmailTemplateCodes.NewTransactionNotification,
        UpdateRequest = EmailTemplateCodes.UpdateRequestForGeneralAuth,
        Reply = EmailTemplateCodes.AcAddReplyToGeneralAuthorityOnly,
        EnquiryReply = EmailTemplateCodes.InquiryReplyForCompany,
        Request = EmailTemplateCodes.AcTakeActionOnReply,
        ReferReply = EmailTemplateCodes.ForReferals,
        Incoming_TransactionWaitingToProcedure = EmailTemplateCodes.TransactionReferralToDepartment_AuthorityNotification,
        Incoming_TransactionWaitingApprove = EmailTemplateCodes.TransactionReferralToDepartment_EmpNotification,
    }

    public enum NotificationActionTaken { Done = NotificationTypes.Send }

    public enum UserActions { Approved = NotificationTypes.Request }

    /// <summary>AcTransactionEnquiry.Status as the dashboard names it; the codes are DAL.TelleTor.TransactionEnquiryStatus's.</summary>
    public enum AcTransEnquiryStatus { New = 0, InProgress = 1, UnderReply = 2, InProgressWithCeo = 3, NotDone = 4, Closed = 6, PendingByEnquirer = 7 }

    public enum TransEnquirySearchStatus { Open = 1, New = 2, UnderReply = 3, PendingByEnquirer = 4, Closed = 5 }

    /// <summary>
    /// AC_EmpTransactionStatus codes: 1 a draft (the only one that can be deleted); 2 waiting on
    /// its approver, 3 sent to administrative communications and 4 to be closed, as the DAL sets
    /// them.
    /// </summary>
    public enum EmpTransactionStatuses { Update = 2, Referral = 3, InProgress = 5, Close = 7 }

    public enum EmpTransactionStatus { Transactioned = 6 }

    public enum EmpTransactionRoutings { System = 1, User = 2 }

    public enum UserTypes { Employee = SharedKernel.TelleTor.Helper.Utilities.UserType.Employee }

    public enum ACModes { Referral = 1, ReferralReply = 2 }

    public static class AcMode
    {
        public const int Inquiries = 1, Trackning = 2;
    }

    public enum Modes { SavingMode = 1 }

    public static class SecurityModuleId
    {
        public const int MailBox = 1;
    }

    public enum ConfidentialityDegree { NormalConfidentiality = 1, Open = 1 }

    public enum ConfidentialityDegreeValues { Normal = 1, Confidential = 2 }

    public enum KindValues { Internal = 1, External = 2 }

    public enum AcRowStatus { Active = 1 }

    public enum LanguageCode { Arabic = SharedKernel.Global.Languages.Arabic }

    /// <summary>Entity kinds, as the notification type their notifications carry.</summary>
    public enum SystemEntityCodes { Adm_Decisions = EmailTemplateCodes.AdminCommDecisionSignedCode }
}
