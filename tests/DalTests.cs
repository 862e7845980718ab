using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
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
        unitOfWork.LogData = HeaderData.CreateLogData("127.0.0.1", 1, 2000, "tester", true);
        unitOfWork.Repository<AcActionType>().Add(new AcActionType { Name = name, Arabic_Name = name, NeedReply = false });
        Assert.Equal(1, unitOfWork.Commit());

        using var log = new MySqlConnection(ConnectionManager.BranchLogConnectionString);
        log.Open();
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
