/*
 * Reads and writes priority degree records through the shared unit of work, using AutoMapper to
 * convert between AcPriorityDegree entities and PriorityDegreeDto. Writes first copy the service's
 * LogData onto the unit of work, then stage a change and call Commit. Delete refuses while any
 * transaction still uses the degree, and one fixed code serves as the default.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData;

public class PriorityDegreeAppService(IUnitOfWork unitOfWork, IMapper mapper) : IPriorityDegreeAppService, ILogData
{
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly IMapper _mapper = mapper;
    public LogData LogData { get; set; }

    public PagingResult<PriorityDegreeDto> GetAllSearch(PagingRequest pagingRequest)
    {
        // Paging runs on the full unfiltered queryable, and the whole PagingResult is then mapped
        // in one AutoMapper call.
        var data = _unitOfWork.Repository<AcPriorityDegree>().GetAllQueryable().ToPagingResult(pagingRequest);
        return _mapper.Map<PagingResult<PriorityDegreeDto>>(data);
    }

    public PriorityDegreeDto GetById(int id)
    {
        var priorityDegree = _unitOfWork.Repository<AcPriorityDegree>().GetById(id);
        return _mapper.Map<AcPriorityDegree, PriorityDegreeDto>(priorityDegree);
    }

    public int Delete(int id)
    {
        // Whatever LogData holds at call time, null included, is what the unit of work gets for
        // this commit.
        _unitOfWork.LogData = LogData;
        var priorityDegree = _unitOfWork.Repository<AcPriorityDegree>().GetById(id);
        // Any transaction whose PriorityDegreeCode equals id makes this throw before Remove, so
        // nothing is staged or committed.
        if (_unitOfWork.Repository<DAL.TelleTor.Entities.AdminComm.AcTransaction>().GetAllQueryable().Where(t => t.PriorityDegreeCode == id).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgPriorityDegreeRelatedToTransactions);
        }
        _unitOfWork.Repository<AcPriorityDegree>().Remove(priorityDegree);
        return _unitOfWork.Commit();
    }

    public int Save(PriorityDegreeDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        var priorityDegree = _mapper.Map<AcPriorityDegree>(model);
        // An id of 0 means a new record; any other value edits the row with that code.
        if (id == 0)
            _unitOfWork.Repository<AcPriorityDegree>().Add(priorityDegree);
        else
        {
            // The key is forced to id so the edit targets that row whatever code the model
            // carried, e.g. Save(model with code 5, 7) edits row 7.
            priorityDegree.PriorityDegreeCode = id;
            _unitOfWork.Repository<AcPriorityDegree>().Edit(id, priorityDegree);
        }
        var result = _unitOfWork.Commit();
        // The entity's key is copied back onto the caller's model, so after an add the caller can
        // read the code the entity holds once Commit has run.
        model.PriorityDegreeCode = priorityDegree.PriorityDegreeCode;
        return result;
    }

    public List<PriorityDegreeDto> GetPriorityDegrees()
             => _unitOfWork.Repository<AcPriorityDegree>().GetAllQueryable().Select(s => new PriorityDegreeDto
             {
                 PriorityDegreeCode = s.PriorityDegreeCode,
                 Name = s.Name,
                  Arabic_Name=s.Arabic_Name,
             }).ToList();

    public int GetDefaultPriorityDegreeCode()
    {
        // Only the row with code 3 is looked up, so this returns 3 when that row exists and 0 when
        // it does not.
        var priorityDegree = _unitOfWork.Repository<AcPriorityDegree>().GetAllQueryable().SingleOrDefault(p => p.PriorityDegreeCode == 3);
        return priorityDegree?.PriorityDegreeCode ?? 0;
    }
}
