/*
 * Sets up the API's services and its request pipeline: controllers with Newtonsoft JSON, the EF
 * Core context, AutoMapper, application services, FluentValidation validators, Swagger and
 * response compression. ConfigureServices fills the static ConnectionManager from configuration
 * once at startup. A custom middleware in Configure then overwrites those static values on every
 * request from headers (culture, database server and name, client code, acting user, branch, log
 * database), falling back to configuration. It rebuilds the connection string and applies pending
 * migrations before the request goes on. Because the values are static, downstream code reads
 * whatever the most recent request set.
 */
using API.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Repositories;
using DAL.TelleTor.UnitOfWork;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using System;
using System.Linq;
using BLL.TelleTor;
using SharedKernel.Global;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.AdminComm;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using BLL.TelleTor.AppService.AdminComm.BasicData;
using BLL.TelleTor.IAppService.AdminComm;
using BLL.TelleTor.AppService.AdminComm;
using DAL.TelleTor.IRepositories;
using DAL.TelleTor.Entities.AdminComm.BasicData;

using SharedKernel.Global.Entities; 
using DALTATO.Integration; 


namespace API.TelleTor
{
    /// <summary>
    /// UseStartup in Program picks up this class, and the host calls ConfigureServices before
    /// Configure.
    /// </summary>
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Brotli is registered before gzip, so it is preferred when the client's Accept-Encoding
        /// allows both equally. Both use the Fastest level, which spends less CPU per response in
        /// exchange for larger output.
        /// </summary>
        private static void AddBrotliCompression(IServiceCollection services)
        {
            services.AddResponseCompression(options => {
                options.Providers.Add<BrotliCompressionProvider>();
                options.Providers.Add<GzipCompressionProvider>();
            });

            services.Configure<BrotliCompressionProviderOptions>(options =>
            {
                options.Level = System.IO.Compression.CompressionLevel.Fastest;
            });

            services.Configure<GzipCompressionProviderOptions>(options =>
            {
                options.Level = System.IO.Compression.CompressionLevel.Fastest;
            });
        }

        /// <summary>
        /// These re-read configuration on each access. ServerName and Database feed the DbContext
        /// options below, so the context is built from configured values and not from the
        /// per-request headers.
        /// </summary>
        public string ServerName => Configuration.GetValue<string>("ConnectionData:ServerName");
        public string Database => Configuration.GetValue<string>("ConnectionData:Database");
        public string DatabaseLog => Configuration.GetValue<string>("ConnectionData:DatabaseLog");

        public void ConfigureServices(IServiceCollection services)
        {

            services.AddControllers();

            // Seeds the static connection data so a connection string exists before any request
            // arrives. SetAppConnectionString is called only after the three assignments so it
            // sees them; the middleware in Configure replaces all of them per request.
            ConnectionManager.dbServer = Configuration.GetValue<string>("ConnectionData:ServerName");
            ConnectionManager.dbName = Configuration.GetValue<string>("ConnectionData:Database");
            ConnectionManager.logDbName = Configuration.GetValue<string>("ConnectionData:DatabaseLog");
            ConnectionManager.SetAppConnectionString();
            // With ReferenceLoopHandling.Ignore, Newtonsoft skips a property that would re-enter
            // an object already being written, so entity graphs with back-references serialize
            // instead of throwing.
            services.AddControllers(opt => { }).AddViewLocalization(
                Microsoft.AspNetCore.Mvc.Razor.LanguageViewLocationExpanderFormat.Suffix).AddNewtonsoftJson(options =>
                    options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore);
            // The context lifetime is transient, so every resolution creates a new
            // TelleTorContext, while the options are scoped and this lambda runs once per scope.
            // ServerVersion.Parse fixes the dialect so the provider does not have to connect to
            // detect it. Migrations are read from the Migrations.TelleTor assembly, which the
            // MigrateAsync call in Configure depends on.
            services.AddDbContext<DAL.TelleTor.ApplicationContext.TelleTorContext>(options => {
                options.UseMySql(ConnectionStringData.GetConnectionString(null, ServerName, Database), ServerVersion.Parse("10.11-mariadb"), x => x.MigrationsAssembly("Migrations.TelleTor"));
            }, ServiceLifetime.Transient, ServiceLifetime.Scoped);
            services.AddControllersWithViews().AddNewtonsoftJson(options =>
            options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore);
            // AutoMapper scans the assembly that contains AutoMapping for its mapping profiles.
            services.AddAutoMapper(typeof(global::BLL.TelleTor.AutoMapping).Assembly);


            // Scoped means one UnitOfWork and one integration manager per request, shared by every
            // app service resolved in that request.
            services.AddScoped(typeof(IUnitOfWork), typeof(UnitOfWork));
            services.AddScoped(typeof(IIntegrationManagerForCore), typeof(IntegrationManagerForCore));
              
            AddAppServices(services);
            AddValidator(services);
            // Auto-validation runs the validator registered for a bound action argument's type
            // before the action executes and records any failures in model state.
            services.AddFluentValidationAutoValidation();
            // The mail pickup directory is stored in a static, so it applies process-wide.
            SharedKernel.BLL.ExtensionMethods.PickupDirectory = Configuration.GetValue<string>("Mail:PickupDirectory");

           
            
            
            // The document name "v1" must match the "/swagger/v1/swagger.json" endpoint that
            // Configure gives the UI.
            services.AddSwaggerGen(c => {
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "API.TelleTor", Version = "v1" });
            });
            AddBrotliCompression(services);  
        }
        /// <summary>
        /// Transient registration gives each resolution a fresh validator. Each DTO type has
        /// exactly one validator mapped to it.
        /// </summary>
        private static void AddValidator(IServiceCollection services)
        {
            services.AddTransient<IValidator<AuthorityDto>, AuthorityValidator>();
            services.AddTransient<IValidator<SecurityUserAuthorityDto>, SecurityUserAuthorityValidator>();
            services.AddTransient<IValidator<PriorityDegreeDto>, PriorityDegreeValidator>();
            services.AddTransient<IValidator<TransactionTypeDto>, TransactionTypeValidator>();
            services.AddTransient<IValidator<DecisionTypeDto>, DecisionTypeValidator>();
            services.AddTransient<IValidator<AC_TrackDto>, AC_TrackValidator>();
            services.AddTransient<IValidator<EmployeeTrackDto>, EmployeeTrackValidator>(); 
            services.AddTransient<IValidator<ActionTypeDto>, ActionTypeValidator>();
            services.AddTransient<IValidator<AuthorityDelegationDto>, AuthorityDelegationValidator>();
            services.AddTransient<IValidator<TransactionTemplateDto>, TransactionTemplateValidator>();
            services.AddTransient<IValidator<TransactionCategoryDto>, TransactionCategoryValidator>();
            services.AddTransient<IValidator<DecisionSaveDto>, DecisionValidator>();
            services.AddTransient<IValidator<TransactionEnquiryReplySaveDto>, TransactionEnquiryReplyValidator>(); 
            services.AddTransient<IValidator<TransactionNotesDto>,  TransactionNotesValidator>(); 
            services.AddTransient<IValidator<TransactionReplySaveDto>,  TransactionReplySaveValidator>(); 
            services.AddTransient<IValidator<TransactionSaveDto>,  TransactionSaveValidator>(); 
        }

        /// <summary>
        /// All app services are scoped, so within one request they share the same scoped
        /// UnitOfWork.
        /// </summary>
        private static void AddAppServices(IServiceCollection services)
        { 

            services.AddScoped(typeof(IAuthorityAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.AuthorityAppService));
            services.AddScoped(typeof(IUserAuthoritiesAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.UserAuthoritiesAppService));
            services.AddScoped(typeof(IUserAdminCommPrivilegeAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.UserAdminCommPrivilegeAppService));
            services.AddScoped(typeof(IPriorityDegreeAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.PriorityDegreeAppService));
            services.AddScoped(typeof(ITransactionTypeAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.TransactionTypeAppService));
            services.AddScoped(typeof(IDecisionTypeAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.DecisionTypeAppService));
            services.AddScoped(typeof(ITransactionStatusAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.TransactionStatusAppService));
            services.AddScoped(typeof(IACTrackAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.ACTrackAppService));
            services.AddScoped(typeof(IEmployeeTrackAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.EmployeeTrackAppService));
            services.AddScoped(typeof(IAcActionTypeAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.AcActionTypeAppService));
            services.AddScoped(typeof(IAuthorityDelegationAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.AuthorityDelegationAppService));
            services.AddScoped(typeof(IUserAdminTemplatePrivilegeAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.UserAdminTemplatePrivilegeAppService));
            services.AddScoped(typeof(IAcTransactionTemplateAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.AcTransactionTemplateAppService));
            // The repository is registered for a closed generic interface, so only this exact type
            // argument resolves.
            services.AddScoped(typeof(ISecurityUserTemplateRepo<AcSecurityUserTemplate>), typeof(SecurityUserTemplateRepo));
            services.AddScoped(typeof(IAcTransactionCategoryAppService), typeof(BLL.TelleTor.AppService.AdminComm.BasicData.AcTransactionCategoryAppService)); 
            services.AddScoped(typeof(IDecisionAppService), typeof(BLL.TelleTor.AppService.AdminComm.DecisionAppService));
            services.AddScoped(typeof(IEmpTransactionAppService), typeof(BLL.TelleTor.AppService.AdminComm.EmpTransactionAppService));
            services.AddScoped(typeof(IEmployeeRepo<Employee>), typeof(EmployeeRepo));
            services.AddScoped(typeof(ITransactionArchiveAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransactionArchiveAppService)); 
            services.AddScoped(typeof(ITransactionAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransactionAppService));
            services.AddScoped(typeof(ITransEnquiryReplyAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransEnquiryReplyAppService));
            services.AddScoped(typeof(IOutgoingTransactionAppService), typeof(BLL.TelleTor.AppService.AdminComm.OutgoingTransactionAppService));
            services.AddScoped(typeof(ITransactionFlowAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransactionFlowAppService));
            services.AddScoped(typeof(IIncomingTransactionAppService), typeof(BLL.TelleTor.AppService.AdminComm.IncomingTransactionAppService));
            services.AddScoped(typeof(ITransactionFeatureAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransactionFeatureAppService));
            services.AddScoped(typeof(ITransactionNotesAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransactionNotesAppService));
            services.AddScoped(typeof(IAdminCommDashboardAppService), typeof(BLL.TelleTor.AppService.AdminComm.AdminCommDashboardAppService));
            services.AddScoped(typeof(ITransactionsPendingStatisticsAppService), typeof(BLL.TelleTor.AppService.AdminComm.TransactionsPendingStatisticsAppService));
            services.AddScoped(typeof(IEmpTransactionFeatureAppService), typeof(BLL.TelleTor.AppService.AdminComm.EmpTransactionFeatureAppService));
            services.AddScoped(typeof(IAdminCommCommonAppService), typeof(BLL.TelleTor.AppService.AdminComm.AdminCommCommonAppService));
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // The developer exception page and Swagger are active only in the Development
            // environment. OpenApi2_0 makes the JSON document use the Swagger 2.0 format.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                app.UseSwagger(c => { c.OpenApiVersion = Microsoft.OpenApi.OpenApiSpecVersion.OpenApi2_0; });
                app.UseSwaggerUI(c => {
                    c.SwaggerEndpoint("/swagger/v1/swagger.json", "API.TelleTor v1");
                    c.RoutePrefix = "swagger";
                });

            }

            // The custom middleware is registered first, so it runs for every request ahead of
            // compression, HTTPS redirection, routing and auth. Everything it sets is therefore in
            // place before a controller executes.
            app.Use(async (context, next) =>
            {

                var culture = string.Empty;

                // Header names are matched without regard to case. If a header is repeated,
                // FirstOrDefault takes only its first value.
                if (context.Request.Headers.TryGetValue("Culture", out StringValues culturevalue))
                {
                    culture = culturevalue.FirstOrDefault();
                }

                // A missing or blank header leaves the thread's culture untouched. "ar" in any
                // casing selects ar-EG, and any other value, for example "fr", selects en-US.
                if (!string.IsNullOrWhiteSpace(culture))
                {
                    System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
                    if (culture.ToLower() == "ar")
                    {
                        cultureInfo = new System.Globalization.CultureInfo("ar-EG");
                    }
                    System.Globalization.CultureInfo.CurrentCulture = cultureInfo;
                    System.Globalization.CultureInfo.CurrentUICulture = cultureInfo;
                }


                var dbServer = string.Empty;

                if (context.Request.Headers.TryGetValue("dbServer", out StringValues dbServerValue))
                {
                    dbServer = dbServerValue.FirstOrDefault();
                }

                // A missing or whitespace header falls back to the configured server. The same
                // pattern is used for dbName and logDbName.
                ConnectionManager.dbServer = !string.IsNullOrWhiteSpace(dbServer) ? dbServer : Configuration.GetValue<string>("ConnectionData:ServerName");

                var dbName = string.Empty;

                if (context.Request.Headers.TryGetValue("dbName", out StringValues dbNameValue))
                {
                    dbName = dbNameValue.FirstOrDefault();
                }

                ConnectionManager.dbName = !string.IsNullOrWhiteSpace(dbName) ? dbName : Configuration.GetValue<string>("ConnectionData:Database");

                // The value starts at 0 on every request, so a missing header gives 0 rather than
                // the previous request's value. A header with no value becomes
                // Convert.ToInt32(null), which is 0. A non-numeric value such as "abc" throws
                // FormatException, and the request fails before next runs.
                var ClientCode = 0;

                if (context.Request.Headers.TryGetValue("ClientCode", out StringValues ClientCodeValue))
                {
                    ClientCode = Convert.ToInt32(ClientCodeValue.FirstOrDefault());
                }

                ConnectionManager.ClientCode = ClientCode;

                // Parsed the same way as ClientCode: a missing header gives 0, and non-numeric
                // text throws.
                var actionBy = 0;

                if (context.Request.Headers.TryGetValue("actionBy", out StringValues actionByValue))
                {
                    actionBy = Convert.ToInt32(actionByValue.FirstOrDefault());
                }

                ConnectionManager.ActionBy = actionBy;

                // Parsed the same way as ClientCode: a missing header gives 0, and non-numeric
                // text throws.
                var branchId = 0;

                if (context.Request.Headers.TryGetValue("BranchId", out StringValues branchIdValue))
                {
                    branchId = Convert.ToInt32(branchIdValue.FirstOrDefault());
                }

                ConnectionManager.BranchId = branchId;

                var logDbName = string.Empty;

                if (context.Request.Headers.TryGetValue("logDbName", out StringValues logDbNameValue))
                {
                    logDbName = logDbNameValue.FirstOrDefault();
                }

                ConnectionManager.logDbName = !string.IsNullOrWhiteSpace(logDbName) ? logDbName : Configuration.GetValue<string>("ConnectionData:DatabaseLog");

                AppConfiguration.ErpPhysicalPath = Configuration.GetValue<string>("ConnectionData:ErpPhysicalPath");
                // Trim is called directly on the configured value, so the ErpPublishURL setting
                // must be present for any request to get past this point.
                AppConfiguration.ErpPublishURL = (Configuration.GetValue<string>("ConnectionData:ErpPublishURL")).Trim();

                var dbClientServer = Configuration.GetValue<string>("ConnectionData:dbClientServer");

                // The fallback is the dbServer already chosen above, so this step must come after
                // that assignment. For example, a dbServer header of "srvA" with no dbClientServer
                // setting gives "srvA" here too.
                ConnectionManager.dbClientServer = !string.IsNullOrWhiteSpace(dbClientServer) ? dbClientServer : ConnectionManager.dbServer;

                // The connection string is rebuilt only after every ConnectionManager field for
                // this request has been set.
                ConnectionManager.SetAppConnectionString();

                try
                {
                    // A scope is created from the root provider to resolve a fresh context.
                    // MigrateAsync applies any pending migrations, and because this runs on every
                    // request, each request waits for the check before continuing.
                    using (var serviceScope = app.ApplicationServices.CreateScope())
                    {

                        var dbContext = serviceScope.ServiceProvider.GetRequiredService<TelleTorContext>();
                        await dbContext.Database.MigrateAsync();
                    }
                }
                catch (Exception)
                {
                    // The bare throw keeps the original stack trace. A migration failure therefore
                    // ends the request without reaching the controller.
                    throw;
                }
                // The rest of the pipeline runs only after the headers are applied and migrations
                // have completed.
                await next.Invoke();
            });

            // Compression wraps everything registered after it, which includes the controller
            // output.
            app.UseResponseCompression();
            app.UseHttpsRedirection();
               
            app.UseRouting();
            app.UseAuthorization();
            app.UseAuthentication();
            // The JWT middleware runs after routing has matched an endpoint and before the
            // endpoint executes.
            app.UseMiddleware<SharedKernel.Global.Middleware.JWTMiddleware>();

            // Only attribute-routed controllers are mapped, so any action without route attributes
            // is unreachable.
            app.UseEndpoints(endpoints => { endpoints.MapControllers(); });
        }

      
    }
}
