// Stand-in for the vendor's SharedKernel.Global (not to be had here): languages, drop-down text
// kinds, SQL column types, and the connection strings of this machine's MariaDB.
using MySqlConnector;

namespace SharedKernel.Global
{
    /// <summary>The UI language; Arabic is 1, as the given SQL expects.</summary>
    public enum Languages { Arabic = 1, ar = 1, RTL = 1, English = 2 }

    public enum DropDownTextKinds { General, ArabicName }

    /// <summary>Where a transaction comes from.</summary>
    public enum TransactionSource { Outgoing = 1, Internal = 2 }

    /// <summary>Audit menu codes: SystemMenu.SystemMenuCode values.</summary>
    public enum SystemMenus
    {
        AdminComm_OutgoingTransaction = 2001, AdminComm_OutgoingReferral = 2002,
        AdminCommExternalTransactions = 2003, AdminCommInternalTransactions = 2004,
    }

    /// <summary>The module a mail is sent for.</summary>
    public enum SystemModules { AdminComm = 1, AdminCommunication = 1, AdminCommunications = 1, Correspondence = 1 }

    public static class PropertiesDataTypeSQL
    {
        public const string DataTypeDateTime = "datetime";
    }

    /// <summary>Builds connection strings to a server's database (user root, no password) and holds the current branch and user.</summary>
    public static class ConnectionStringData
    {
        public static string BranchConnectionString { get; set; }
        public static string ErpClientConnectionString { get; set; }
        public static int BranchId { get; set; }
        public static int ActionBy { get; set; }

        public static string GetConnectionString(object credentials, string server, string database)
        {
            var parts = (server ?? "127.0.0.1").Split(':', ',');
            var builder = new MySqlConnectionStringBuilder
            {
                Server = parts[0],
                Port = parts.Length > 1 ? uint.Parse(parts[1]) : 3306,
                UserID = "root",
                Database = database ?? string.Empty,
                AllowUserVariables = true,
                ConvertZeroDateTime = true,
            };
            return builder.ConnectionString;
        }

        public static bool CheckConnectionStringValid() => !string.IsNullOrEmpty(BranchConnectionString);
    }
}

namespace SharedKernel.Global.Resource
{
    public static class CommonPatternRes
    {
        public const string Email = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
    }
}
