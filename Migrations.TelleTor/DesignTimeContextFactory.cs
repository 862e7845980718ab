/*
 * Gives the EF Core design-time tools a TelleTor context bound to a MariaDB database on this
 * machine, with migrations kept in this assembly.
 */
using DAL.TelleTor.ApplicationContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using SharedKernel.Global;

namespace Migrations.TelleTor;

/// <summary>Lets dotnet-ef build the context as Startup does, on this machine's branch database.</summary>
public class DesignTimeContextFactory : IDesignTimeDbContextFactory<TelleTorContext>
{
    public TelleTorContext CreateDbContext(string[] args)
    {
        // The connection string is stored on ConnectionManager first and then read back from there
        // for UseMySql.
        ConnectionManager.BranchConnectionString = ConnectionStringData.GetConnectionString(null, "127.0.0.1", "TelleTor");
        // Giving the server version explicitly lets the tools build the model without connecting
        // to detect it.
        return new TelleTorContext(new DbContextOptionsBuilder<TelleTorContext>()
            .UseMySql(ConnectionManager.BranchConnectionString, ServerVersion.Parse("10.11-mariadb"), x => x.MigrationsAssembly("Migrations.TelleTor")).Options);
    }
}
