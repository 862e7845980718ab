/*
 * Checks that the outgoing transaction service keeps separate serial sequences per location, year
 * and internal or external direction. It takes the next serial for four keys, stores one
 * transaction under the first key, and then expects only that key's next serial to have moved.
 */
using BLL.TelleTor;
using BLL.TelleTor.AppService.AdminComm;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Xunit;

namespace TelleTor.Tests;

public class BllTests
{
    /// <summary>Serials run per location, year and direction: a new serial moves only its own sequence.</summary>
    [Fact]
    public void GetNextTransactionSerial_CountsPerLocationYearAndDirection()
    {
        using var context = TestDb.Context();
        using var unitOfWork = new DAL.TelleTor.UnitOfWork.UnitOfWork(context);
        // Only GetNextTransactionSerial is used. The service shares the unit of work that commits
        // the transaction below, so the next serial is read after that row is saved.
        var service = new OutgoingTransactionAppService(unitOfWork, null);
        // The authority is committed first because the transaction stored later needs its
        // generated AuthorityCode.
        var authority = new AC_Authority { AuthoritySerial = "S", Name = TestDb.Unique("Serial"), Arabic_Name = TestDb.Unique("Serial"), LocationCode = 1, AuthorityKind = AuthorityKind.Department, IsActive = true };
        unitOfWork.Repository<AC_Authority>().Add(authority);
        unitOfWork.Commit();

        int next = service.GetNextTransactionSerial(1, 99, false);
        // Each of these keys differs from the first in one part only: location 2, year 98, or
        // external set to true.
        int otherLocation = service.GetNextTransactionSerial(2, 99, false);
        int otherYear = service.GetNextTransactionSerial(1, 98, false);
        int external = service.GetNextTransactionSerial(1, 99, true);
        unitOfWork.TransactionRepo.Add(new AcTransaction
        {
            LocationCode = 1, TransactionSerial = next, TransactionYear = 99, IsExternal = false, TransactionDate = DateTime.Now, TransactionDateHijri = "", CreationDateHijri = "", Subject = "serial",
            Body = "", PriorityDegreeCode = 3, AuthorityCode = authority.AuthorityCode, TransactionStatusCode = TransactionStatus.Draft, CreatedBy = 1, CreationDate = DateTime.Now,
        });
        unitOfWork.Commit();

        // If next was 5, storing serial 5 under location 1, year 99, internal makes the next
        // serial 6. The three other keys must still return what they returned before.
        Assert.Equal(next + 1, service.GetNextTransactionSerial(1, 99, false));
        Assert.Equal(otherLocation, service.GetNextTransactionSerial(2, 99, false));
        Assert.Equal(otherYear, service.GetNextTransactionSerial(1, 98, false));
        Assert.Equal(external, service.GetNextTransactionSerial(1, 99, true));
    }
}
