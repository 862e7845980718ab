/*
 * Defines the action type service contract; it overloads GetAll for paged and unpaged lists, and
 * Save takes an optional id that defaults to 0.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IAcActionTypeAppService : ILogData
{
    PagingResult<ActionTypeDto> GetAll(PagingRequest pagingRequest);
    List<ActionTypeDto> GetAll();
    ActionTypeDto GetById(int id);
    List<ActionTypeDto> GetActionTypes();
    int Delete(int id);
    int Save(ActionTypeDto model, int id = 0);
}
