/*
 * Defines the employee track service contract: search, listing, lookups by record or employee,
 * track lookup by optional request type, a check across employees, and save through a dedicated
 * save DTO.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IEmployeeTrackAppService : ILogData
{
    PagingResult<EmployeeTrackDto> GetAllSearch(AcEmployeeTrackSearchDto trackSearchint);

    List<EmployeeTrackDto> GetAll();

    EmployeeTrackDto GetById(int id);

    List<EmployeeTrackDto> GetByEmployeeId(int id);
    List<AC_TrackDto> GetTrackByRequestType(int? requestType);

    EmployeeTrackDto GetEmployeeTrack(int employeeCode, int transactionTypeCode);

    bool CheckEmployeesHaveTrack(CheckEmployeesHaveTrackSearchDto searchDto);

    /// <summary>
    /// Takes the same pair of inputs as GetEmployeeTrack but is a separate member named for log
    /// use.
    /// </summary>
    EmployeeTrackDto GetEmployeeTrackForLog(int employeeId, int transactionTypeCode);

    int Delete(int id);

    int Save(AcEmployeeTrackSaveDto saveDto);
}
