/*
 * Checks auditing from two sides. A unit of work commit with LogData set must write a row to the
 * branch log database. API calls that close a transaction or delete a category must leave audit
 * rows carrying the calling user's code. Audited is the shared query that counts matching
 * AuditData rows in the log database, and the API tests use it.
 */
using System.Net.Http.Json;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using MySqlConnector;
using Xunit;

namespace TelleTor.Tests;

public class DalTests
{
    /// <summary>N2: migrations apply, a commit with LogData set writes its audit row to the log database.</summary>
    [Fact]
    public void Commit_WithLogData_WritesAuditRowToLogDatabase()
    {
        using var context = TestDb.Context();
        string name = TestDb.Unique("N2");
        using var unitOfWork = new DAL.TelleTor.UnitOfWork.UnitOfWork(context);
        // LogData is set before the commit so that the commit has header data to log. The user
        // code 1 given here is read back from the audit row below.
        unitOfWork.LogData = HeaderData.CreateLogData("127.0.0.1", 1, 2000, "tester", true);
        unitOfWork.Repository<AcActionType>().Add(new AcActionType { Name = name, Arabic_Name = name, NeedReply = false });
        // Commit returns the number of saved rows. Exactly one entity was added, so the expected
        // result is 1.
        Assert.Equal(1, unitOfWork.Commit());

        using var log = new MySqlConnection(ConnectionManager.BranchLogConnectionString);
        log.Open();
        // The name is unique per run, so a row whose NewValues contains it anywhere, through the %
        // wildcards on both sides, belongs to this commit.
        using var command = new MySqlCommand("SELECT UserCode, UserDescription, MenuDescription, Action FROM AuditData WHERE NewValues LIKE @name", log);
        command.Parameters.AddWithValue("@name", "%" + name + "%");
        using var reader = command.ExecuteReader();
        Assert.True(reader.Read());
        Assert.Equal(1, reader.GetInt32(0));
        Assert.Equal("Amal Saleh", reader.GetString(1));
        Assert.Equal("Administrative communication", reader.GetString(2));
        Assert.Equal("Added", reader.GetString(3));
    }
}

[Collection("api")]
public class AuditTests(ApiFactory factory)
{
    /// <summary>
    /// Counts audit rows whose table, action, key text and user all match. KeyValues is compared as
    /// exact text, so callers must build the same JSON, for example {"TransactionCode":42}. The
    /// COUNT(*) comes back as a long.
    /// </summary>
    internal static long Audited(string table, string action, string keyValues, int user)
    {
        using var log = new MySqlConnection(SharedKernel.Global.ConnectionStringData.GetConnectionString(null, "127.0.0.1", "TelleTorLog"));
        log.Open();
        using var command = new MySqlCommand("SELECT COUNT(*) FROM AuditData WHERE TableName = @table AND Action = @action AND KeyValues = @keys AND UserCode = @user", log);
        command.Parameters.AddWithValue("@table", table);
        command.Parameters.AddWithValue("@action", action);
        command.Parameters.AddWithValue("@keys", keyValues);
        command.Parameters.AddWithValue("@user", user);
        return (long)command.ExecuteScalar();
    }

    /// <summary>N2 through the program: closing a transaction and deleting a category hand the caller's log data on, so both leave audit rows.</summary>
    [Fact]
    public async Task CloseAndCategoryDelete_WriteAuditRows()
    {
        var ac = factory.Caller(3);
        var desk = await Desk.Open(ac);
        int transaction = await desk.Registered(ac);
        var close = new TransFeatureCloseTransactionSaveDto { TransactionCode = transaction, TransSource = 1, Comment = "done", UserAuthorityCode = desk.Recipient, UserAuthorities = [new AuthorityDetailDto { AuthorityCode = desk.Recipient }] };
        // Caller 2 closes the transaction, although caller 3 opened the desk. The audit row must
        // therefore carry user 2, the caller whose log data was handed on. The doubled braces in
        // the interpolated string produce literal JSON braces.
        await factory.Caller(2).PostAsJsonAsync("/api/TransactionFeature/CloseTransaction", close).Ok();
        Assert.NotEqual(0, Audited("AC_Transaction", "Modified", $"{{\"TransactionCode\":{transaction}}}", 2));

        string name = TestDb.Unique("Category");
        await ac.PostAsJsonAsync("/api/TransactionCategory", new TransactionCategoryDto { Name = name, Arabic_Name = name }).Ok();
        // The POST response is not read, so the new category's code is found in the list by its
        // unique name.
        int category = (await (await ac.GetAsync("/api/TransactionCategory/GetTransactionCategoriesList")).Read<List<TransactionCategoryDto>>()).Single(p => p.Name == name).TransactionCategoryCode.Value;
        await ac.DeleteAsync($"/api/TransactionCategory/{category}").Ok();
        // Exactly one Deleted row is expected, under user 3, who made the delete call.
        Assert.Equal(1, Audited("AC_TransactionCategory", "Deleted", $"{{\"TransactionCategoryCode\":{category}}}", 3));
    }
}
