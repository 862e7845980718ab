/*
 * Defines the decision service contract with both LogData and SendMailData properties: search,
 * lookup, save with an isAdd flag, related locations and authorities, delete, serial generation,
 * and reading a detail while marking it read.
 */
using Models.TelleTor.AdminComm;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm;

public interface IDecisionAppService : ILogData, ISendMailData
{
    PagingResult<DecisionDto> GetDecisions(DecisionSearch search);

    DecisionDto GetById(int id);

    bool Save(DecisionSaveDto model, bool isAdd);

    List<DecisionLocationDto> GetDecisionLocations(DecisionCustomSearch search);

    List<DecisionAuthorityDto> GetDecisionAuthorities(DecisionCustomSearch search);

    void Delete(int id);

    string GetNextDecisionSerial(int decisionTypeCode, byte decisionYear, int locationCode);

    /// <summary>
    /// The return type is nullable, so callers must handle a missing result.
    /// </summary>
    DecisionDto? GetDecisionDetailAndMarkAsRead(int id, DateTime date);
}
