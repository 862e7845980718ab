/*
 * Defines the service contract for AC_TrackDto tracks: a paged listing filtered by an optional
 * transaction type, plain lists, lookups by id, delete, save, and a step detail view.
 */
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;

namespace BLL.TelleTor.IAppService.AdminComm.BasicData;

public interface IACTrackAppService : ILogData
{
    PagingResult<AC_TrackDto> GetAll(PagingRequest pagingRequest, int? TransactionTypeCode);

    List<AC_TrackDto> GetAcTrackList();

    AC_TrackDto GetById(int id);

    AC_TrackDto GetTrackById(int id);

    int Delete(int id);

    int Save(AC_TrackDto model, int id = 0);

    /// <summary>
    /// Both stepNumber and userTypeCode are nullable, so callers may pass either filter, both or
    /// neither.
    /// </summary>
    TrackDetailDto GetTrackDetail(int trackId,int? stepNumber, int? userTypeCode);
}
