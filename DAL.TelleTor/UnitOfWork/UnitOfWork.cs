/*
 * Groups repositories over one TelleTorContext and commits their changes, optionally writing an
 * audit log. Every named repository property builds a new repository on each access, while
 * Repository<TEntity> caches one generic repository per entity type name. Commit gathers audit
 * entries from the change tracker before SaveChanges, because saving resets the tracked states,
 * and writes them through AuditingDataRepository only when rows were affected. Failures while
 * gathering or writing entries are swallowed so the save itself proceeds. LogData must be set
 * beforehand for any auditing to happen.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.IRepositories;
using DAL.TelleTor.IRepositories.AdminComm;
using DAL.TelleTor.Repositories.AdminComm;
using LoggingDB;
using LoggingDB.Model;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace DAL.TelleTor.UnitOfWork
{
    public class UnitOfWork : IUnitOfWork, IDisposable
    {
        private readonly Dictionary<string, object> _repository;
        private TelleTorContext? _dbContext;
        /// <summary>
        /// Read from ConnectionManager on each access rather than stored.
        /// </summary>
        private string? LoggingConnectionString => ConnectionManager.BranchLogConnectionString;
        #region Admincomm Repo


        /// <summary>
        /// Each access creates a new repository; all of them share _dbContext, so one SaveChanges
        /// stores the changes made through any of them.
        /// </summary>
        public DAL.TelleTor.IRepositories.AdminComm.ISecurityUserAuthorityRepo<Entities.AdminComm.BasicData.SecurityUserAuthority> SecurityUserAuthorityRepo => new Repositories.AdminComm.SecurityUserAuthorityRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.IAuthorityRepo<Entities.AdminComm.BasicData.AC_Authority> AuthorityRepo => new Repositories.AdminComm.AuthorityRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.IEmpTransactionRepo<Entities.AdminComm.AcEmpTransaction> EmpTransactionRepo => new Repositories.AdminComm.EmpTransactionRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.IDecisionRepo<Entities.AdminComm.AcDecision> DecisionRepo => new Repositories.AdminComm.DecisionRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionRepo<Entities.AdminComm.AcTransaction> TransactionRepo => new Repositories.AdminComm.TransactionRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransEnquiryReplyRepo<Entities.AdminComm.AcTransactionEnquiryReply> TransEnquiryReplyRepo => new Repositories.AdminComm.TransEnquiryReplyRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionRelatedRepo<Entities.AdminComm.AcTransactionRelated> TransactionRelatedRepo => new Repositories.AdminComm.TransactionRelatedRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransEnquiryRepo<Entities.AdminComm.AcTransactionEnquiry> TransEnquiryRepo => new Repositories.AdminComm.TransEnquiryRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionAuthorityImageRepo<Entities.AdminComm.TransactionAuthorityImage> TransactionAuthorityImageRepo => new Repositories.AdminComm.TransactionAuthorityImageRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionHistoryRepo<Entities.AdminComm.BasicData.AcTransactionHistory> TransactionHistoryRepo => new Repositories.AdminComm.TransactionHistoryRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionReplyRepo<Entities.AdminComm.BasicData.AcTransactionReply> TransactionReplyRepo => new Repositories.AdminComm.TransactionReplyRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionTemplateRepo<Entities.AdminComm.BasicData.AcTransactionTemplate> TransactionTemplateRepo => new Repositories.AdminComm.TransactionTemplateRepo(_dbContext);
        public DAL.TelleTor.IRepositories.AdminComm.ITransactionAuthorityRepo<Entities.AdminComm.BasicData.AcTransactionAuthority> TransactionAuthorityRepo => new Repositories.AdminComm.TransactionAuthorityRepo(_dbContext);
        #endregion


        public DAL.TelleTor.IRepositories.IDepartmentRepo DepartmentRepo => new DAL.TelleTor.Repositories.DepartmentRepo(_dbContext);
        public DAL.TelleTor.IRepositories.ILocationRepo LocationRepo => new DAL.TelleTor.Repositories.LocationRepo(_dbContext);
        public DAL.TelleTor.IRepositories.IEmployeeRepo<SharedKernel.Global.Entities.Employee> EmployeeRepo => new DAL.TelleTor.Repositories.EmployeeRepo(_dbContext);
        public DAL.TelleTor.IRepositories.ISecurityUserRepo SecurityUserRepo => new DAL.TelleTor.Repositories.SecurityUserRepo(_dbContext);
        public DAL.TelleTor.IRepositories.INotificationRepo<DAL.TelleTor.Entities.Notification> NotificationRepo => new DAL.TelleTor.Repositories.NotificationRepo(_dbContext);
        public DAL.TelleTor.IRepositories.ICommonRepo CommonRepo => new DAL.TelleTor.Repositories.CommonRepo(_dbContext);
        public DAL.TelleTor.IRepositories.IConfigParametersRepo ConfigParametersRepo => new DAL.TelleTor.Repositories.ConfigParametersRepo(_dbContext);

        public UnitOfWork(TelleTorContext dbContext)
        {
            _repository = new Dictionary<string, object>();
            _dbContext = dbContext;
        }

        public IGenericRepo<TEntity> Repository<TEntity>() where TEntity : class
        {
            // The key is the type's simple name without namespace; for example, calling
            // Repository<Employee>() twice returns the same instance.
            var type = typeof(TEntity).Name;
            if (!_repository.TryGetValue(type, out object? repoInstance))
            {
                var repo = new Repositories.GenericRepo<TEntity>(_dbContext);
                _repository[type] = repo;
                return repo;
            }
            return (IGenericRepo<TEntity>)repoInstance;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_dbContext == null)
                return;

            // Disposes the context all repositories share, after which the properties and
            // Repository hand null to new repositories; because the field is cleared, a second
            // Dispose does nothing.
            _dbContext.Dispose();
            _dbContext = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set by the caller before Commit or CommitTransaction; GetLogEntries also writes the user
        /// and menu descriptions into it.
        /// </summary>
        public LogData? LogData { get; set; }
        public int Commit()
        {
            bool isLogging = false;
            List<AuditDataModel> logEntries = new List<AuditDataModel>();
            try
            {
                isLogging = LogData != null && LogData.IsAuditingDataEnabled;

                if (isLogging)
                {
                    logEntries = GetLogEntries();
                }
            }
            catch (Exception)
            {
            }


            // Entries are collected before this call because SaveChanges turns Added and Modified
            // entries into Unchanged and detaches Deleted ones, which would leave nothing to audit
            // afterwards.
            var result = _dbContext.SaveChanges();
            // Logging is skipped when SaveChanges affected no rows.
            if (isLogging && result > 0)
            {
                LogSaveChangesData(logEntries);
            }
            return result;
        }
        private List<AuditDataModel> GetLogEntries()
        {
            try
            {
                List<EntityEntry> entityEntries = _dbContext.ChangeTracker.Entries().Where(p => p.State == Microsoft.EntityFrameworkCore.EntityState.Added ||
                               p.State == Microsoft.EntityFrameworkCore.EntityState.Modified || p.State == Microsoft.EntityFrameworkCore.EntityState.Deleted).ToList();

                if (entityEntries.Count == 0)
                    return new List<AuditDataModel>();

                // Loaded to fill in the descriptions; if the user, or a nonzero menu code, has no
                // matching row, the null-forgiving dereference throws and the catch returns an
                // empty list, so the commit saves without an audit.
                SecurityUser? user = _dbContext.SecurityUsers.SingleOrDefault(p => p.SecurityUserCode == LogData!.UserCode);

                // A MenuCode of 0 means there is no menu, so only the user descriptions are
                // filled.
                if (LogData!.MenuCode != 0)
                {
                    SharedKernel.Global.Entities.SystemMenu? menu = _dbContext.SystemMenu.SingleOrDefault(p => p.SystemMenuCode == LogData!.MenuCode);

                    LogData!.MenuDescription = menu!.Name;
                    LogData!.MenuDescriptionAr = menu!.Arabic_Name;
                }
                LogData!.UserDescription = user!.Name;
                LogData!.UserDescriptionAr = user!.Arabic_Name;


                LogDataModel LogDataModel = new LogDataModel();
                // LogData and a fresh LogDataModel go to CopyObject, then that model goes with the
                // changed entries to GetLogEntries, both on a repository bound to the branch log
                // connection.
                AuditingDataRepository auditingDataRepository = new AuditingDataRepository(LoggingConnectionString);
                auditingDataRepository.CopyObject<LogDataModel>(LogData, ref LogDataModel);
                return auditingDataRepository.GetLogEntries(entityEntries, LogDataModel);
            }
            catch (Exception)
            {
                return new List<AuditDataModel>();
            }
        }
        public void LogSaveChangesData(List<AuditDataModel> logEntries)
        {
            try
            {
                // Write errors are swallowed, so an audit failure never surfaces after the data
                // has already been saved.
                new AuditingDataRepository(LoggingConnectionString).Log(logEntries);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Works like Commit but writes no log and ignores the affected row count; the gathered
        /// entries are returned to the caller, which can pass them to LogSaveChangesData.
        /// </summary>
        public List<AuditDataModel> CommitTransaction()
        {
            List<AuditDataModel> logEntries = new List<AuditDataModel>();
            try
            {
                if (LogData != null && LogData.IsAuditingDataEnabled)
                {
                    logEntries = GetLogEntries();
                }
            }
            catch (Exception)
            {
            }

            _dbContext.SaveChanges();

            return logEntries;
        }

        /// <summary>
        /// Saves without any auditing, whatever LogData holds.
        /// </summary>
        public void SaveChanges()
        {
            _dbContext.SaveChanges();
        }
    }
}
