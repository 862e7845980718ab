/*
 * Bundles the input for saving employee tracks: a status, a section, an optional employee,
 * criteria for checking existing tracks, the track rows, a country and an IsAdd flag.
 */
using SharedKernel.Global.Dto;
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace Models.TelleTor.AdminComm.BasicData;

public class AcEmployeeTrackSaveDto
{
    public int StatusId{ get; set; }
    public string SectionCode { get; set; }
    public int? EmployeeId { get; set; }
    public CheckEmployeesHaveTrackSearchDto EmployeeSearch { get; set; }
    public List<EmployeeTrackDto> EmployeeTrack { get; set; }
    public string CurrentCountry { get; set; }
    public bool IsAdd{ get; set; }
}
