/*
 * Serves transaction status records as TransactionStatusDto, reading AcTransactionStatus rows
 * through the unit of work and mapping them with AutoMapper. Every read except GetById drops rows
 * whose IsVisible is not true. The filtered list also leaves out codes 1 and 2. Save passes the
 * service's LogData to the unit of work, stages an add or an edit, and commits.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm.BasicData;

namespace BLL.TelleTor.AppService.AdminComm.BasicData;

public class TransactionStatusAppService(IUnitOfWork unitOfWork, IMapper mapper) : ITransactionStatusAppService, ILogData
{
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly IMapper _mapper = mapper;
    public LogData LogData { get; set; }

    public PagingResult<TransactionStatusDto> GetAllSearch(PagingRequest pagingRequest)
    {
        // The visibility filter is applied before paging, so pages hold only visible rows.
        var data = _unitOfWork.Repository<AcTransactionStatus>().GetAllQueryable().Where(p => p.IsVisible == true).ToPagingResult(pagingRequest);
        return _mapper.Map<PagingResult<TransactionStatusDto>>(data);
    }
    public List<TransactionStatusDto> GetAll()
    {
        var dbList = _unitOfWork.Repository<AcTransactionStatus>().GetAllQueryable().Where(p => p.IsVisible == true).ToList();
        return _mapper.Map<List<TransactionStatusDto>>(dbList);
    }
    public List<TransactionStatusDto> GetTransactionStatusesFilterd()
    {
        // After the visibility filter, codes 1 and 2 are removed too; for visible codes 1, 2, 3
        // and 4, only 3 and 4 come back.
        var dbList = _unitOfWork.Repository<AcTransactionStatus>().GetAllQueryable().Where(p => p.IsVisible == true).Where(p => p.TransactionStatusCode != 2 && p.TransactionStatusCode != 1).ToList();
        return _mapper.Map<List<TransactionStatusDto>>(dbList);
    }

    public TransactionStatusDto GetById(int id)
    {
        // No visibility filter is applied here, so a hidden status can still be fetched by its
        // code.
        var transactionStatus = _unitOfWork.Repository<AcTransactionStatus>().GetById(id);
        return _mapper.Map<AcTransactionStatus, TransactionStatusDto>(transactionStatus);

    }

    public int Save(TransactionStatusDto model, int id = 0)
    {
        // LogData goes to the unit of work before anything is staged, so the following Commit
        // receives it.
        _unitOfWork.LogData = LogData;
        var transactionStatus = _mapper.Map<AcTransactionStatus>(model);
        if (id == 0)
            _unitOfWork.Repository<AcTransactionStatus>().Add(transactionStatus);
        else
        {
            // The key is set to id so the edit hits that row even if the model carried another
            // code.
            transactionStatus.TransactionStatusCode = id;
            _unitOfWork.Repository<AcTransactionStatus>().Edit(id, transactionStatus);
        }
        var result = _unitOfWork.Commit();
        // The key is written back to the caller's model after Commit, including on an add.
        model.TransactionStatusCode = transactionStatus.TransactionStatusCode;
        return result;
    }


}
