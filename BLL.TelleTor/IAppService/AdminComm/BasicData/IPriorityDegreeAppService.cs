/*
 * Defines the priority degree service contract with paged search, lookup, save, delete, a full
 * list, and GetDefaultPriorityDegreeCode, which returns a single code.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IPriorityDegreeAppService : ILogData
{
    PagingResult<PriorityDegreeDto> GetAllSearch(PagingRequest pagingRequest);

    PriorityDegreeDto GetById(int id);

    int Save(PriorityDegreeDto model, int id = 0);
    int Delete(int id);
    List<PriorityDegreeDto> GetPriorityDegrees();
    int GetDefaultPriorityDegreeCode();
}
