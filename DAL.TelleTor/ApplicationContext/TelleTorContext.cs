/*
 * Defines the Entity Framework Core context for the application's MariaDB database through the
 * Pomelo MySQL provider. Every instance, however it is constructed, gets its connection in
 * OnConfiguring from ConnectionManager.BranchConnectionString. While the model is built,
 * SkipTablesNotMigrated first maps a set of shared tables that migrations leave alone and applies
 * their configuration classes. After that, every entity configuration found in this assembly is
 * applied. The nested OptionsBuild type prepares a static options object from AppConfiguration,
 * and GetSqlQueryScalar runs raw SQL text on the context's own connection.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.IRepositories;
using Microsoft.EntityFrameworkCore;
using SharedKernel.DAL.DbConfiguration;
using SharedKernel.Global.Entities;
using System.Linq;
using System.Reflection;
using DAL.TelleTor.Entities.AdminComm.BasicData;




namespace DAL.TelleTor.ApplicationContext
{
    public class TelleTorContext : DbContext
    {


        #region Constructors

        private string connectionString;

        public TelleTorContext(DbContextOptions<TelleTorContext> options) : base(options) { }

        /// <summary>
        /// Passes no options to the base, so the provider and connection come from OnConfiguring
        /// alone.
        /// </summary>
        public TelleTorContext(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Built during type initialization of TelleTorContext, once per application domain, and
        /// shared by every reader of this public static field. If building it throws, for example
        /// inside AppConfiguration, the type initializer fails. Every later use of TelleTorContext,
        /// constructors included, then throws TypeInitializationException.
        /// </summary>
        public static OptionsBuild ops = new OptionsBuild();
        /// <summary>
        /// Reads the connection string from AppConfiguration and exposes both the configured
        /// builder and the options object it produced.
        /// </summary>
        public class OptionsBuild
        {
            public OptionsBuild()
            {
                Setting = new AppConfiguration();
                OpsBuilder = new DbContextOptionsBuilder<TelleTorContext>();
                // Options built here still pass through OnConfiguring, which calls UseMySql
                // again and replaces this connection.
                OpsBuilder.UseMySql(Setting.SqlConnectionString, ServerVersion.Parse("10.11-mariadb"));
                // Captures the options as they stand now. The builder replaces its immutable
                // options object on each change, so later calls through OpsBuilder don't reach
                // DbOptions unless it is reassigned.
                DbOptions = OpsBuilder.Options;

            }

            public DbContextOptions<TelleTorContext> DbOptions { get; set; }
            public DbContextOptionsBuilder<TelleTorContext> OpsBuilder { get; set; }

            AppConfiguration Setting { get; set; } = null;
        }

        #endregion

        #region OnConfiguring
        /// <summary>
        /// Runs for every constructor, including the DI one, so options passed in from outside have
        /// their connection replaced here.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
            // Read anew each time a context instance is configured, so a change to
            // BranchConnectionString reaches contexts created afterwards but not ones already
            // configured. The parsed server version tells the provider which SQL dialect to
            // generate, without probing the server.
            optionsBuilder.UseMySql(ConnectionManager.BranchConnectionString, ServerVersion.Parse("10.11-mariadb"));
        }
        #endregion

        #region DbSet


        /// <summary>
        /// EF Core adds every entity exposed here to the model. By convention, an entity with no
        /// ToTable configuration takes its table name from its DbSet property name, so renaming a
        /// property can change the table that a migration targets.
        /// </summary>
        public DbSet<AC_Authority> AC_Authority { get; set; }
        public virtual DbSet<SecurityUserAuthority> SecurityUserAuthorities { get; set; }
        public virtual DbSet<SecurityUserAuthorityHistory> SecurityUserAuthorityHistories { get; set; }
        public virtual DbSet<AcAuthorityDelegation> AC_AuthorityDelegation { get; set; }
        public virtual DbSet<AcDecision> AcDecisions { get; set; }
        public virtual DbSet<AcTransaction> AcTransactions { get; set; }
        public virtual DbSet<AcTransactionReply> AcTransactionReplies { get; set; }
        public virtual DbSet<TransactionReplyFile> TransactionReplyFiles { get; set; }

        public virtual DbSet<SecurityUserLocation> SecurityUserLocations { get; set; }
        public virtual DbSet<UserType> UserTypes { get; set; }
        public virtual DbSet<AcSecurityUserLevel> AcSecurityUserLevels { get; set; }
        public virtual DbSet<AcSecurityGroupLevel> AcSecurityGroupLevels { get; set; }


        public virtual DbSet<AcTransactionType> AcTransactionTypes { get; set; }

        public virtual DbSet<AcSecurityUserTransType> AcSecurityUserTransTypes { get; set; }
        public virtual DbSet<AcSecurityUserExportAuthority> AcSecurityUserExportAuthorities { get; set; }
        public virtual DbSet<AcSecurityGroupTransType> AcSecurityGroupTransTypes { get; set; }
        public virtual DbSet<AcSecurityGroupExportAuthority> AcSecurityGroupExportAuthorities { get; set; }

        public virtual DbSet<AcPriorityDegree> AcPriorityDegrees { get; set; }

        public virtual DbSet<AcTrack> AcTracks { get; set; }
        public virtual DbSet<AcEmployeeTrack> AcEmployeeTracks { get; set; }
        public virtual DbSet<AcDecisionType> AcDecisionTypes { get; set; }
        public virtual DbSet<AcTransactionStatus> AcTransactionStatuses { get; set; }

        public virtual DbSet<AcTrackDetail> AcTrackDetails { get; set; }
        public virtual DbSet<AcActionType> AcActionTypes { get; set; }

        public virtual DbSet<AcTransactionAuthority> AcTransactionAuthorities { get; set; }
        public virtual DbSet<AcSecurityUserTemplate> AcSecurityUserTemplates { get; set; }

        public virtual DbSet<EmailTemplateType> EmailTemplateTypes { get; set; }
        public virtual DbSet<EmailTemplate> EmailTemplates { get; set; }

        public virtual DbSet<AcSecurityGroupTemplate> AcSecurityGroupTemplates { get; set; }

        public virtual DbSet<AcTransactionTemplate> AcTransactionTemplate { get; set; }

        public DbSet<AC_DecisionAuthority> AC_DecisionAuthority { get; set; }
        public DbSet<Ac_DecisionLocation> Ac_DecisionLocations { get; set; }

        public DbSet<AcEmpTransaction> ACEmpTransactions { get; set; }
        public DbSet<AcEmpTransactionFile> AcEmpTransactionFiles { get; set; }
        public DbSet<AcEmpTransactionHistory> AcEmpTransactionHistories { get; set; }
        public DbSet<AcEmpTransactionStatus> AcEmpTransactionStatus { get; set; }

        public DbSet<AcTransactionHistory> TransactionHistories { get; set; }
        public DbSet<Ac_DecisionFile> Ac_DecisionFile { get; set; }
        public DbSet<AcTransactionLocation> AcTransactionLocations { get; set; }


        public DbSet<AcTransactionEnquiry> AcTransactionEnquiries { get; set; }
        public DbSet<AcTransactionEnquiryReply> AcTransactionEnquiryReplies { get; set; }
        public DbSet<TransactionAuthorityImage> TransactionAuthorityImages { get; set; }
        public DbSet<TransactionFile> TransactionFiles { get; set; }
        public DbSet<AcTransactionNote> AcTransactionNotes { get; set; }
        public DbSet<AcTransactionRelated> AcTransactionRelated { get; set; }



          #region Basic DbSet


        /// <summary>
        /// SecurityUserEmailNotification, Notification and NotificationUser in this group are not
        /// listed in SkipTablesNotMigrated, so migrations do manage their tables, unlike the others
        /// here.
        /// </summary>
        public virtual DbSet<SecurityUser> SecurityUsers { get; set; }


        public DbSet<AppModule> AppModules { get; set; }
        public DbSet<ConfigParameter> ConfigParameters { get; set; }
        public DbSet<SystemMenu> SystemMenu { get; set; }


        public DbSet<Department> Departments { get; set; }
        public DbSet<Division> Divisions { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<EmployeesExtend> EmployeesExtend { get; set; }
        public DbSet<HRStatus> HRStatus { get; set; }
        public DbSet<Level> Levels { get; set; }
        public DbSet<Position> Positions { get; set; }
        public DbSet<Section> Sections { get; set; }

        public DbSet<Location> Location { get; set; }

         public DbSet<SecurityUserEmailNotification> SecurityUserEmailNotification { get; set; }

        public DbSet<Notification> Notifications  { get; set; }
        public DbSet<NotificationUser> NotificationUsers { get; set; }
        #endregion

        #endregion

        #region Static Methods
        /// <summary>
        /// Public and static, so it needs only a ModelBuilder and no context instance. Each ToTable
        /// call names an existing table and marks it as excluded from migrations: queries and saves
        /// still use the table, but generated migrations will not create, alter or drop it.
        /// </summary>
        public static void SkipTablesNotMigrated(ModelBuilder modelBuilder)
        {
            #region skip tables not migrated


            modelBuilder.Entity<AppModule>().ToTable("AppModule", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<ConfigParameter>().ToTable("ConfigParameter", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Department>().ToTable("Departments", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Division>().ToTable("Divisions", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Employee>().ToTable("Employees", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<EmployeesExtend>().ToTable("EmployeesExtend", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<HRStatus>().ToTable("HRStatus", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Level>().ToTable("Levels", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Position>().ToTable("Positions", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Section>().ToTable("Sections", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<SystemMenu>().ToTable("SystemMenu", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<SecurityUser>().ToTable("SecurityUsers", t => t.ExcludeFromMigrations());
            modelBuilder.Entity<Location>().ToTable("Location", t => t.ExcludeFromMigrations());


            #endregion

            #region configuration
            // Applied after the table mappings above; where a configuration class sets something
            // for the same entity, the later fluent setting takes precedence.
            modelBuilder.ApplyConfiguration(new AppModuleConfig());
            modelBuilder.ApplyConfiguration(new ConfigParameterConfig());
            modelBuilder.ApplyConfiguration(new DepartmentConfig());
            modelBuilder.ApplyConfiguration(new DivisionConfig());
            modelBuilder.ApplyConfiguration(new EmployeeConfig());
            modelBuilder.ApplyConfiguration(new EmployeesExtendConfig());
            modelBuilder.ApplyConfiguration(new HRStatusConfig());
            modelBuilder.ApplyConfiguration(new LevelConfig());
            modelBuilder.ApplyConfiguration(new PositionConfig());
            modelBuilder.ApplyConfiguration(new SectionConfig());
            modelBuilder.ApplyConfiguration(new SystemMenuConfig());
            modelBuilder.ApplyConfiguration(new LocationConfig());
            #endregion

        }

        #endregion

        #region override Methods


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Runs before the assembly scan, so configuration classes found there are applied on
            // top of the mappings made here.
            SkipTablesNotMigrated(modelBuilder);

            //Apply Configuration from all folders in Assembly for better refactoring with changes

            modelBuilder.ApplyConfigurationsFromAssembly(Assembly.GetExecutingAssembly());


        }
        #endregion

        /// <summary>
        /// Runs the text as a single command on the context's own database connection, with no
        /// parameters and outside change tracking, and returns the first column of the first row.
        /// </summary>
        public object GetSqlQueryScalar(string query)
        {
            using var command = Database.GetDbConnection().CreateCommand();
            command.CommandText = query;
            // OpenConnection is reference counted, so an already open connection stays open; the
            // connection is closed and the command disposed even when ExecuteScalar throws.
            Database.OpenConnection();
            try
            {
                // Returns null when the query yields no rows and DBNull.Value when that first
                // value is SQL NULL, so callers must handle both.
                return command.ExecuteScalar();
            }
            finally
            {
                Database.CloseConnection();
            }

        }
    }
}
