/*
 * Keeps database, branch and user context for the current request and turns it into connection
 * strings. Callers assign dbServer, dbName, logDbName, dbClientServer, BranchId and ActionBy, then
 * call SetAppConnectionString. That method builds the branch and log strings and mirrors them into
 * ConnectionStringData. When a client server and a positive branch id are known, it also queries
 * the client database for the branch row, its settings and its country code. Because storage is
 * AsyncLocal, values assigned inside an awaited child method do not flow back to the caller.
 */
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using DALTATO.Dapper;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DAL.TelleTor.ApplicationContext;

public class ConnectionManager
{
    // Each value lives in the async flow that set it (the request's middleware and what it runs),
    // so concurrent requests do not overwrite one another's database, branch or user.
    static readonly AsyncLocal<string> dbClientServerValue = new(), dbServerValue = new(), dbNameValue = new(), logDbNameValue = new(),
        countryCodeValue = new(), erpClientConnectionStringValue = new(), branchConnectionStringValue = new(), branchLogConnectionStringValue = new();
    static readonly AsyncLocal<int> actionByValue = new(), clientCodeValue = new(), branchIdValue = new();
    static readonly AsyncLocal<BranchModel> branchValue = new();

    public static string dbClientServer { get => dbClientServerValue.Value; set => dbClientServerValue.Value = value; }
    public static string dbServer { get => dbServerValue.Value; set => dbServerValue.Value = value; }
    public static string dbName { get => dbNameValue.Value; set => dbNameValue.Value = value; }
    public static string logDbName { get => logDbNameValue.Value; set => logDbNameValue.Value = value; }
    public static int ActionBy { get => actionByValue.Value; set => actionByValue.Value = value; }
    /// <summary>
    /// Fixed database name, combined with dbClientServer to reach the shared client database.
    /// </summary>
    static string dbClientName => "SST.ERP_Client";

    public static int ClientCode { get => clientCodeValue.Value; set => clientCodeValue.Value = value; }
    public static int BranchId { get => branchIdValue.Value; set => branchIdValue.Value = value; }

    public static BranchModel Branch { get => branchValue.Value; set => branchValue.Value = value; }
    public static string CountryCode { get => countryCodeValue.Value; set => countryCodeValue.Value = value; }
    public static string ErpClientConnectionString { get => erpClientConnectionStringValue.Value; set => erpClientConnectionStringValue.Value = value; }

    public static string BranchConnectionString { get => branchConnectionStringValue.Value; set => branchConnectionStringValue.Value = value; }
    public static string BranchLogConnectionString { get => branchLogConnectionStringValue.Value; set => branchLogConnectionStringValue.Value = value; }

    public static void SetAppConnectionString()
    {
        // Left empty rather than built when either the server or the database name is missing.
        BranchConnectionString = string.IsNullOrEmpty(dbServer) || string.IsNullOrEmpty(dbName) ? string.Empty : ConnectionStringData.GetConnectionString(null, dbServer, dbName);
        // Built without the empty check above, whatever dbServer and logDbName hold.
        BranchLogConnectionString = ConnectionStringData.GetConnectionString(null, dbServer, logDbName);
        ConnectionStringData.BranchConnectionString = BranchConnectionString;
        // Copies whatever client string the flow already holds. It is replaced again below once a
        // client server and branch id are known.
        ConnectionStringData.ErpClientConnectionString = ErpClientConnectionString;
        ConnectionStringData.BranchId = BranchId;
        ConnectionStringData.ActionBy = ActionBy;
        // Runs after all four values are copied, so it sees this call's branch string, branch id
        // and user.
        ConnectionStringData.CheckConnectionStringValid();
        // With no client server, or a branch id of zero or less, Branch and CountryCode keep
        // whatever this flow held before.
        if (!string.IsNullOrEmpty(dbClientServer) && BranchId > 0)
        {
            ErpClientConnectionString = ConnectionStringData.GetConnectionString(null, dbClientServer, dbClientName);
            ConnectionStringData.ErpClientConnectionString = ErpClientConnectionString;

            var branchParameters = new Dictionary<string, object> { { "BranchId", BranchId } };
            // FirstOrDefault leaves Branch null when no row matches, and settings are attached
            // only to a branch that was found.
            Branch = DapperDataLayer.Query<BranchModel>(ErpClientConnectionString, "SELECT * FROM Branches WHERE BranchId=@BranchId", branchParameters).FirstOrDefault();
            if (Branch != null)
            {
                Branch.BranchAppSettings = GetAppSettingByBranchCode(BranchId);
            }
            // Takes the first value stored for that setting id for the branch, or null when the
            // branch has none.
            CountryCode = DapperDataLayer.Query<string>(ErpClientConnectionString, "  select ValueSetting from AppSettingsBranches where  BranchId=@BranchId and AppSettingId=3 ", branchParameters).FirstOrDefault();
        }
    }

    /// <summary>
    /// Returns every setting key paired with the value stored for the given branch. The inner joins
    /// drop settings that have no row for that branch. The query uses ErpClientConnectionString, so
    /// it must run after that string is built for the branch.
    /// </summary>
    private static List<AppSettingModel> GetAppSettingByBranchCode(int branchCode)
    {
        StringBuilder query = new StringBuilder();
        query.AppendLine("SELECT AB.AppSettingId, A.KeySetting, AB.ValueSetting FROM AppSettings A");
        query.AppendLine("INNER JOIN AppSettingsBranches AB on A.AppSettingId=AB.AppSettingId");
        query.AppendLine("INNER JOIN Branches B on AB.BranchId = B.BranchId");
        query.AppendLine("WHERE B.BranchId=@BranchId");

        return DapperDataLayer.Query<AppSettingModel>(ErpClientConnectionString, query.ToString(), new Dictionary<string, object> { { "BranchId", branchCode } });
    }
}
