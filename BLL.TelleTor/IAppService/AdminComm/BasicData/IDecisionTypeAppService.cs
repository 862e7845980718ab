/*
 * Defines the decision type service contract with paged and unpaged GetAll overloads, lookup by
 * id, delete, and save with an optional id defaulting to 0.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IDecisionTypeAppService : ILogData
{

    PagingResult<DecisionTypeDto> GetAll(PagingRequest pagingRequest);
    List<DecisionTypeDto> GetAll();

    DecisionTypeDto GetById(int id);

    int Delete(int id);

    int Save(DecisionTypeDto model, int id = 0);
}
