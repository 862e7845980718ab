/*
 * Declares storage for decision records: add, edit, remove and lookup by id, the next serial for a
 * decision type, year and location, and a count filtered by authority ids and location.
 */
namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface IDecisionRepo<AcDecision> : IDisposable
    {
        IQueryable<AcDecision> GetAllQueryable();
        void Add(AcDecision entity);
        void Edit(AcDecision entity);
        AcDecision GetById(int id);
        void Remove(int id);
        string GetNextDecisionSerial(int decisionTypeCode, byte decisionYear, int locationCode);
        int GetDecisionsCount(List<int?> myAuthoritiesIdz, byte? locationCode);
    }
}
