// Stand-in for the vendor's DALTATO.Dapper, DALTATO.Exceptions and DALTATO.ExtensionMethods (not
// to be had here): Dapper queries on MySqlConnector, the business-rule exception, WhereIf.
using System.Linq.Expressions;
using Dapper;
using MySqlConnector;

namespace DALTATO.Dapper
{
    public static class DapperDataLayer
    {
        public static List<T> Query<T>(string connectionString, string sql, Dictionary<string, object> parameters = null)
        {
            using var connection = new MySqlConnection(connectionString);
            return connection.Query<T>(sql, parameters == null ? null : new DynamicParameters(parameters)).ToList();
        }

        public static int Execute(string connectionString, string sql)
        {
            using var connection = new MySqlConnection(connectionString);
            return connection.Execute(sql);
        }
    }
}

namespace DALTATO.Exceptions
{
    /// <summary>A business-rule failure whose message is meant for the user.</summary>
    public class CustomException : Exception
    {
        public CustomException(string message) : base(message) { }
    }
}

namespace DALTATO.ExtensionMethods
{
    public static class QueryableExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate)
            => condition ? source.Where(predicate) : source;
    }
}
