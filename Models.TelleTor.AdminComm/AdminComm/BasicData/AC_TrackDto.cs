/*
 * Carries one track with English and Arabic names, a transaction type, a flag for use in employee
 * tracks, and a list of detail rows.
 */
namespace Models.TelleTor.AdminComm.BasicData;


public class AC_TrackDto
{
    public int? TrackCode { get; set; }
    public string? Arabic_Name { get; set; }
    public string? Name { get; set; }
    public int TransactionTypeCode { get; set; }
    public string? TransactionTypeName { get; set; }
    public bool IsUsedInEmployeeTrack { get; set; }
    public List<TrackDetailDto> AC_TrackDetail { get; set; } = null!;

    /// <summary>
    /// This replaces the null! placeholder on AC_TrackDetail with an empty list, so details can be
    /// added without a null check.
    /// </summary>
    public AC_TrackDto()
    {
        AC_TrackDetail = new();
    }
}
