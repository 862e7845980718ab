/*
 * Builds a MariaDB test context through ConnectionManager's static settings and the migrations
 * assembly, then applies pending migrations before returning it.
 */
using DAL.TelleTor.ApplicationContext;
using Microsoft.EntityFrameworkCore;

namespace TelleTor.Tests;

/// <summary>The branch database as Startup joins it: ConnectionManager's strings, the migrations assembly, migrated.</summary>
public static class TestDb
{
    public static TelleTorContext Context(string database = "TelleTor")
    {
        // These fields are static, so each call overwrites them for every later user of
        // ConnectionManager.
        ConnectionManager.dbServer = "127.0.0.1";
        ConnectionManager.dbName = database;
        ConnectionManager.logDbName = "TelleTorLog";
        ConnectionManager.SetAppConnectionString();
        var context = new TelleTorContext(new DbContextOptionsBuilder<TelleTorContext>()
            .UseMySql(ConnectionManager.BranchConnectionString, ServerVersion.Parse("10.11-mariadb"), x => x.MigrationsAssembly("Migrations.TelleTor")).Options);
        context.Database.Migrate();
        return context;
    }

    /// <summary>
    /// Appends eight hex digits of a new GUID, e.g. "Degree 3f2a9c1b", so repeated runs don't reuse
    /// names.
    /// </summary>
    public static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N")[..8];
}
