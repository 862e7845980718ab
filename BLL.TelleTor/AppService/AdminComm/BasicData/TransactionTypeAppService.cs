/*
 * Manages transaction type records: paged, full and per-employee lists, single reads, and guarded
 * delete and save. All of it goes through the unit of work, with AutoMapper or inline projections
 * producing TransactionTypeDto. The per-employee list follows the chain from employee to security
 * user to that user's assigned type codes. Delete checks four link tables in turn and throws a
 * CustomException on the first that still uses the type, so a removal is staged only when none do.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData;

public class TransactionTypeAppService(IUnitOfWork unitOfWork, IMapper mapper) : ITransactionTypeAppService, ILogData
{
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly IMapper _mapper = mapper;
    public LogData LogData { get; set; }

    public PagingResult<TransactionTypeDto> GetAllSearch(PagingRequest pagingRequest)
    {
        var data = _unitOfWork.Repository<AcTransactionType>().GetAllQueryable().ToPagingResult(pagingRequest);
        return _mapper.Map<PagingResult<AcTransactionType>, PagingResult<TransactionTypeDto>>(data);
    }
    public List<TransactionTypeDto> GetAll()
    {
        var dbList = _unitOfWork.Repository<AcTransactionType>().GetAll().ToList();

        return _mapper.Map<List<AcTransactionType>, List<TransactionTypeDto>>(dbList);
    }
    public TransactionTypeDto GetById(int id)
    {
        var transactionType = _unitOfWork.Repository<AcTransactionType>().GetById(id);

        return _mapper.Map<AcTransactionType, TransactionTypeDto>(transactionType);
    }

    /// <summary>
    /// The projection sets only the code and the two names, so other DTO fields keep their
    /// defaults.
    /// </summary>
    public List<TransactionTypeDto> GetTransactionTypes()
           => _unitOfWork.Repository<AcTransactionType>().GetAllQueryable().Select(s => new TransactionTypeDto
           {
               TransactionTypeCode = s.TransactionTypeCode,
               Name = s.Name,
               Arabic_Name= s.Arabic_Name 
           }).ToList();
    public List<TransactionTypeDto> GetTransactionTypes(int employeeCode)
    {
        // An employee code of 0 returns an empty list without touching the database.
        if (employeeCode == 0) return [];
        // If no user matches, SingleOrDefault yields 0; if more than one user has this employee
        // code, it throws.
        var userCode = _unitOfWork.Repository<SecurityUser>().GetAllQueryable().Where(p => p.EmployeeCode == employeeCode).Select(p => p.SecurityUserCode).SingleOrDefault();
        // Only a positive user code goes on to the type lookup; otherwise the result is an empty
        // list.
        if (userCode > 0)
        {
            // This is kept as an unexecuted query, so the Contains below is composed into the
            // outer query, and both run only at ToList.
            var userTransTypes = _unitOfWork.Repository<AcSecurityUserTransType>().GetAllQueryable().Where(p => p.SecurityUserCode == userCode).Select(p => p.TransactionTypeCode).AsQueryable();
            return _unitOfWork.Repository<AcTransactionType>().GetAllQueryable().Where(p => userTransTypes.Contains(p.TransactionTypeCode)).Select(s => new TransactionTypeDto
            {
                TransactionTypeCode = s.TransactionTypeCode,
                Name = s.Name,
                Arabic_Name=s.Arabic_Name,
            }).ToList();
        }
        return [];
    }


    public int Delete(int id)
    {
        // LogData is handed to the unit of work before the dependency checks and the Remove, so
        // the Commit below receives it.
        _unitOfWork.LogData = LogData;
        // The checks below use the loaded entity's TransactionTypeCode rather than id directly.
        var transactionType = _unitOfWork.Repository<AcTransactionType>().GetById(id);
        // The order of checks decides the message: a type linked to tracks and employee tracks,
        // but not to groups or users, gets the tracks message.
        if (_unitOfWork.Repository<AcSecurityGroupTransType>().GetAllQueryable().Where(t => t.TransactionTypeCode == transactionType.TransactionTypeCode).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgTransactionTypeRelatedToGroups);
        }
        if (_unitOfWork.Repository<AcSecurityUserTransType>().GetAllQueryable().Where(t => t.TransactionTypeCode == transactionType.TransactionTypeCode).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgTransactionTypeRelatedToUsers);
        }
        if (_unitOfWork.Repository<AcTrack>().GetAllQueryable().Where(t => t.TransactionTypeCode == transactionType.TransactionTypeCode).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgTransactionTypeRelatedToTracks);
        }
        if (_unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Where(t => t.TransactionTypeCode == transactionType.TransactionTypeCode).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgTransactionTypeRelatedToEmployeesTracks);
        }

        // This is reached only when all four checks found no rows.
        _unitOfWork.Repository<AcTransactionType>().Remove(transactionType);
        return _unitOfWork.Commit();
    }

    public int Save(TransactionTypeDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        // An id of 0 adds the mapped entity; any other id edits that row with the key forced to
        // id.
        var transactionType = _mapper.Map<AcTransactionType>(model);
        if (id == 0)
            _unitOfWork.Repository<AcTransactionType>().Add(transactionType);
        else
        {
            transactionType.TransactionTypeCode = id;
            _unitOfWork.Repository<AcTransactionType>().Edit(id, transactionType);
        }
        var result = _unitOfWork.Commit();
        // The key is copied back onto the caller's model after Commit, so after an add the caller
        // can see the entity's code.
        model.TransactionTypeCode = transactionType.TransactionTypeCode;
        return result;
    }
}
