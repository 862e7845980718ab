/*
 * Reads, saves and deletes tracks (AcTrack) and their step details (AcTrackDetail) through the
 * unit of work's repositories. Entities become DTOs either by AutoMapper or by inline projections.
 * Transaction type and user type names are taken in Arabic or in the other language according to
 * AppConfiguration.CurrentLanguage. Delete and Save copy LogData onto the unit of work, stage
 * their changes and end with one Commit, returning its int result. Delete refuses a track that
 * employee tracks use, and an edit replaces the track's whole detail set.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.Global;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData;

public class ACTrackAppService(IUnitOfWork unitOfWork,
                IMapper mapper) :  IACTrackAppService, ILogData
{
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly IMapper _mapper = mapper;
    public LogData LogData { get; set; }
    public PagingResult<AC_TrackDto> GetAll(PagingRequest pagingRequest, int? TransactionTypeCode)
    {
        // A null TransactionTypeCode drops the filter. The projection sits inside the query, so
        // ToPagingResult pages rows that are already projected.
        return _unitOfWork.Repository<AcTrack>().GetAllQueryable().Where(p => TransactionTypeCode == null || p.TransactionTypeCode == TransactionTypeCode).Select(p => new AC_TrackDto
        {
            TrackCode = p.TrackCode,
            Arabic_Name = p.Arabic_Name,
            Name = p.Name,
            TransactionTypeCode = p.TransactionTypeCode,
            TransactionTypeName = AppConfiguration.CurrentLanguage == Languages.Arabic ? p.TransactionTypeCodeNavigation.Arabic_Name
                 : p.TransactionTypeCodeNavigation.Name,
        }).ToPagingResult(pagingRequest);
    }
    public AC_TrackDto GetById(int id)
    {
        // Single throws unless exactly one track has this code. The user type navigation is loaded
        // so that each detail's name can be resolved below.
        var c = _unitOfWork.Repository<AcTrack>().GetAllQueryable().Include(p => p.AC_TrackDetail).ThenInclude(s => s.UserTypeCodeNavigation).Single(p => p.TrackCode == id);
        AC_TrackDto trackModel = _mapper.Map<AcTrack, AC_TrackDto>(c);
        // The details mapped by AutoMapper are discarded and rebuilt so that each one carries the
        // user type name for the current language.
        trackModel.AC_TrackDetail.Clear();
        foreach (var x in c.AC_TrackDetail) {
            var temp = new TrackDetailDto
            {
                TrackCode = x.TrackCode,
                StepNumber = x.StepNumber,
                UserTypeCode = x.UserTypeCode,
                UserTypeName = AppConfiguration.CurrentLanguage == Languages.Arabic ? x.UserTypeCodeNavigation.Arabic_Name : x.UserTypeCodeNavigation.Name

            };
            trackModel.AC_TrackDetail.Add(temp);
        }

        // This is the same condition that makes Delete throw, so callers can tell beforehand
        // whether deletion will be refused.
        trackModel.IsUsedInEmployeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Any(p => p.TrackCode == trackModel.TrackCode);

        return trackModel;
    }
    public AC_TrackDto GetTrackById(int id)
    {
        // Unlike GetById, this loads no user type names and sets no usage flag, but it keeps
        // TrackDetailCode on each detail.
        var c = _unitOfWork.Repository<AcTrack>().GetAllQueryable().Include(p => p.AC_TrackDetail).Single(p => p.TrackCode == id);
        AC_TrackDto trackModel = _mapper.Map<AcTrack, AC_TrackDto>(c);
        trackModel.AC_TrackDetail.Clear();
        foreach (var x in c.AC_TrackDetail)
        {
            var temp = new TrackDetailDto
            {
                TrackDetailCode = x.TrackDetailCode,
                TrackCode = x.TrackCode,
                UserTypeCode = x.UserTypeCode,
                StepNumber = x.StepNumber,

            };
            trackModel.AC_TrackDetail.Add(temp);
        }
        return trackModel;
    }
    public int Delete(int id)
    {
        _unitOfWork.LogData = LogData;
        AcTrack c = _unitOfWork.Repository<AcTrack>().GetById(id);
        // The check runs before anything is removed, so nothing is staged when the exception is
        // thrown.
        if(_unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Where(p=>p.TrackCode==id).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgTrackRelatedToEmployees);
        }
        // The details are removed together with their track, and both removals go into the same
        // Commit.
        _unitOfWork.Repository<AcTrackDetail>().RemoveRange(_unitOfWork.Repository<AcTrackDetail>().GetAllQueryable().Where(p => p.TrackCode == id));
        _unitOfWork.Repository<AcTrack>().Remove(c);
        return _unitOfWork.Commit();
    }
    public int Save(AC_TrackDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        // An id of 0 means insert; any other id edits the track with that code.
        if (id.Equals(0))
        {
            var c = _mapper.Map<AcTrack>(model);
            _unitOfWork.Repository<AcTrack>().Add(c);
            int status = _unitOfWork.Commit();
            // TrackCode is read after Commit, so a key generated on insert is written back into
            // the caller's model.
            model.TrackCode = c.TrackCode;
            return status;
        }
        else
        {
            // Single throws if the track to edit does not exist.
            var AcTrack = _unitOfWork.Repository<AcTrack>().GetAllQueryable().Include(p => p.AC_TrackDetail).Single(p => p.TrackCode == id);
            // The details are replaced, not merged. For example, if track 5 has steps 1 and 2 and
            // the model holds steps 1, 2 and 3, two rows are removed and three are added.
            _unitOfWork.Repository<AcTrackDetail>().RemoveRange(AcTrack.AC_TrackDetail.Where(p => p.TrackCode == id));
            var AcTrackModel = _mapper.Map<AcTrack>(model);
            AcTrackModel.TrackCode = id;
            // Every incoming detail is forced onto this track's code, whatever TrackCode the model
            // sent.
            AcTrackModel.AC_TrackDetail.ToList().ForEach(p => p.TrackCode = id);
            _unitOfWork.Repository<AcTrackDetail>().AddRange(AcTrackModel.AC_TrackDetail);
            _unitOfWork.Repository<AcTrack>().Edit(id, AcTrackModel);
            int status = _unitOfWork.Commit();

            model.TrackCode = AcTrack.TrackCode;
            return status;
        }
    }
    public TrackDetailDto GetTrackDetail(int trackId, int? stepNumber, int? userTypeCode)
    {
        // A null stepNumber or userTypeCode drops that filter. First throws when no detail
        // matches, and otherwise returns an arbitrary match among several.
        return _unitOfWork.Repository<AcTrackDetail>().GetAllQueryable().Where(p => p.TrackCode == trackId)
               .Where(p => stepNumber.HasValue==false || p.StepNumber == stepNumber).Where(p => userTypeCode.HasValue  ==false || p.UserTypeCode == userTypeCode).Select(p => new TrackDetailDto
               {
                UserTypeCode = p.UserTypeCode,
                StepNumber = p.StepNumber
               }).First();

    }
    public List<AC_TrackDto> GetAcTrackList()
    {
        // Returns every track, without paging or filtering.
        return _unitOfWork.Repository<AcTrack>().GetAllQueryable().Include(p => p.TransactionTypeCodeNavigation).Select(p => new AC_TrackDto
        {
            TrackCode = p.TrackCode,
            Arabic_Name = p.Arabic_Name,
            Name = p.Name,
            TransactionTypeCode = p.TransactionTypeCode,
            TransactionTypeName = AppConfiguration.CurrentLanguage == Languages.Arabic ? p.TransactionTypeCodeNavigation.Arabic_Name
                : p.TransactionTypeCodeNavigation.Name,
        }).ToList();
    }
}
