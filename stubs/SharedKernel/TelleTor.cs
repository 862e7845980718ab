// Stand-in for the vendor's SharedKernel.TelleTor (not to be had here): field lengths the
// validators cap at, as the resource's messages give them; e-mail template types and the
// transaction status codes it names.
namespace SharedKernel.TelleTor
{
    public static class PropertiesLengthFields
    {
        public const int NameMaxLength = 250;
        public const int Arabic_NameMaxLength = 500;
        public const int _20_ = 20;
        public const int _100_ = 100;
    }

    /// <summary>EmailTemplateType codes; the migration ships a type and a default template for each.</summary>
    public enum EmailTemplateCodes
    {
        AcAddReplyToGeneralAuthorityOnly = 1, AcHrNotify, AcNewEnquiry, AcSendReplyToGeneralAuth, AcTakeActionOnReply,
        AcTakeActionOnReplyFromGeneralAuth, ActionNotification, AddEmployeeTransaction, AdminCommDecisionSignedCode,
        AllTransactionNotifications, EditEmployeeTransaction, ForReferals, InquiryReplyForCompany, InquiryReplyStopped,
        MailToAuthorityToDelivert, MailToAuthorityToExport, NewTransactionNotification, RequestUpdateEmployeeTransaction,
        SendEmail, ShareTransaction, SignApprovalReassignApproval, SourceTransactionReturned, TransactionArchivingApproval,
        TransactionDeactivation, TransactionHasNewAction, TransactionHasNewAuthority, TransactionInquirySendToDepartment,
        TransactionLetterEdit, TransactionModificationNotification, TransactionNewDecision, TransactionNewReplies,
        TransactionReArchive, TransactionReactive, TransactionReferralToDepartment_AuthorityNotification,
        TransactionReferralToDepartment_EmpNotification, TransactionReferredToUnitOfLocation, TransactionRefusalApproval,
        TransferTransactionApproval, TransferTransactionNewDecision, UpdateRequestForGeneralAuth,
    }

    /// <summary>AC_TransactionStatus codes of a referral: referred on (exported, 9) or returned to its sender (1).</summary>
    public enum TransactionStatusCodes { Related = 9, Returned = 1 }

    public static class Language
    {
        public const SharedKernel.Global.Languages Arabic = SharedKernel.Global.Languages.Arabic;
    }
}

namespace SharedKernel
{
    public static class GlobalConstant
    {
        public const SharedKernel.Global.Languages DefaultLanguage = SharedKernel.Global.Languages.Arabic;
    }
}

namespace SharedKernel.Enums
{
    /// <summary>Row status codes: a posted (active) row is 1.</summary>
    public enum RowStatus { Posting = 1 }
}
