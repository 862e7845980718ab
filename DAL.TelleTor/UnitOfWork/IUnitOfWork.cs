/*
 * Declares one entry point to the data layer. It exposes a generic repository per entity type and
 * a named repository for each area (authorities, decisions, transactions and their parts,
 * employees, users, notifications, settings). It also holds a LogData value and offers several
 * ways to save. CommitTransaction returns audit entries of the same type LogSaveChangesData takes,
 * so a caller can save first and then log what was saved.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using LoggingDB;
using SharedKernel.Global.Entities;
using DAL.TelleTor.IRepositories;
using DAL.TelleTor.IRepositories.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData; 

namespace DAL.TelleTor.UnitOfWork
{
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// Gives a generic repository for any reference type not covered by the named properties
        /// below.
        /// </summary>
        IGenericRepo<TEntity> Repository<TEntity>() where TEntity : class; 
        ISecurityUserAuthorityRepo<SecurityUserAuthority> SecurityUserAuthorityRepo { get; }
        IAuthorityRepo<AC_Authority> AuthorityRepo { get; }
        IEmpTransactionRepo<AcEmpTransaction> EmpTransactionRepo { get; }
        IDecisionRepo<AcDecision> DecisionRepo { get; }
        ITransactionRepo<AcTransaction> TransactionRepo { get; }
        ITransEnquiryReplyRepo<AcTransactionEnquiryReply> TransEnquiryReplyRepo { get; }
        ITransactionRelatedRepo<AcTransactionRelated> TransactionRelatedRepo { get; } 
        ITransEnquiryRepo<AcTransactionEnquiry> TransEnquiryRepo { get; }
        ITransactionAuthorityImageRepo<TransactionAuthorityImage> TransactionAuthorityImageRepo { get; }
        ITransactionHistoryRepo<AcTransactionHistory> TransactionHistoryRepo { get; }
        ITransactionReplyRepo<AcTransactionReply> TransactionReplyRepo { get; }
        ITransactionTemplateRepo<AcTransactionTemplate> TransactionTemplateRepo { get; }
        ITransactionAuthorityRepo<AcTransactionAuthority> TransactionAuthorityRepo { get; }

        IDepartmentRepo DepartmentRepo { get; }
        ILocationRepo LocationRepo { get; }
        IEmployeeRepo<Employee> EmployeeRepo { get; }
        ISecurityUserRepo SecurityUserRepo { get; }
        INotificationRepo<Notification> NotificationRepo { get; }

        ICommonRepo CommonRepo { get; }
        IConfigParametersRepo ConfigParametersRepo { get; }

        /// <summary>
        /// Settable, so callers can attach log data to the unit before saving.
        /// </summary>
        LogData LogData { get; set; }
        /// <summary>
        /// Returns an int, whereas SaveChanges returns nothing and CommitTransaction returns audit
        /// entries.
        /// </summary>
        int Commit();
        List<AuditDataModel> CommitTransaction();
        void LogSaveChangesData(List<AuditDataModel> logEntries);
        void SaveChanges();
    }
}
