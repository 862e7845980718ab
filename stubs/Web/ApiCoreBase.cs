// Stand-in for the vendor's controller plumbing (not to be had here): the controller base that
// reads the caller context from request headers, the integration manager it is handed, the
// permission attribute and the JWT middleware (plain stand-ins that let requests through: the
// caller is whoever the actionBy header names), and the exception-to-answer mapping.
using DALTATO.Exceptions;
using DALTATO.Integration;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace DALTATO.Integration
{
    public interface IIntegrationManagerForCore
    {
    }

    public class IntegrationManagerForCore : IIntegrationManagerForCore
    {
    }
}

namespace DALTATO.ApiCoreBase
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class DALTATOControllerBaseController : ControllerBase
    {
        protected readonly IConfiguration Configuration;
        protected readonly IIntegrationManagerForCore IntegrationManager;

        protected DALTATOControllerBaseController(IConfiguration configuration, IIntegrationManagerForCore integrationManager)
        {
            Configuration = configuration;
            IntegrationManager = integrationManager;
        }

        private string Header(string name) => Request.Headers.TryGetValue(name, out var value) ? value.ToString() : null;
        private bool Flag(string name) => Header(name) is string value && (value == "1" || bool.TryParse(value, out bool flag) && flag);

        protected int ActionBy => int.TryParse(Header("actionBy"), out int value) ? value : 0;
        protected string IPAddress => Header("IPAddress") ?? HttpContext.Connection.RemoteIpAddress?.ToString();
        protected int MenuCode => int.TryParse(Header("MenuCode"), out int value) ? value : 0;
        protected string WinUserName => Header("WinUserName");
        protected bool IsAuditingDataEnabled => Flag("IsAuditingDataEnabled");
        protected bool IsSendMail => Flag("IsSendMail");
        protected bool IsGeneralPassword => Flag("IsGeneralPassword");
        protected DateTime ActionDate => DateTime.Now;

        protected IActionResult GetOk(object value) => Ok(value);
    }
}

namespace SharedKernel.Global.Filters
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public class DALTATOPermissionActionAttribute : Attribute
    {
        public DALTATOPermissionActionAttribute(params int[] privilegeCodes) => PrivilegeCodes = privilegeCodes;

        public int[] PrivilegeCodes { get; }
    }
}

namespace SharedKernel.Global.Middleware
{
    public class JWTMiddleware
    {
        private readonly RequestDelegate _next;

        public JWTMiddleware(RequestDelegate next) => _next = next;

        public Task Invoke(HttpContext context) => _next(context);
    }
}

namespace SharedKernel.Global.Exceptions
{
    public static class DALTATOException
    {
        /// <summary>A business-rule failure answers 400 with its message; anything else 500.</summary>
        public static Task<ObjectResult> GetException(Exception exception, string message = "")
        {
            if (exception is CustomException)
                return Task.FromResult(new ObjectResult(new { message = exception.Message }) { StatusCode = StatusCodes.Status400BadRequest });
            Console.Error.WriteLine(exception);
            return Task.FromResult(new ObjectResult(new { message = string.IsNullOrEmpty(message) ? "An unexpected error occurred." : message })
            { StatusCode = StatusCodes.Status500InternalServerError });
        }
    }
}
