/*
 * Lists, reads, saves and deletes transaction categories through a unit of work, converting
 * between entities and DTOs with AutoMapper. Reads go straight to the category repository and
 * ignore LogData. Save and Delete first hand LogData to the unit of work, then make their change
 * and return the result of a single Commit. Delete also consults the transaction repository, so it
 * depends on both repositories sharing that unit of work.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData;
/// <summary>
/// Service for transaction categories. A category that is still used by a transaction cannot be
/// deleted.
/// </summary>
public class AcTransactionCategoryAppService(IUnitOfWork unitOfWork,
                IMapper mapper) :  IAcTransactionCategoryAppService, ILogData
{
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly IMapper _mapper = mapper;
    /// <summary>
    /// Set by the caller before Save or Delete; only those two methods pass it on to the unit of
    /// work.
    /// </summary>
    public LogData LogData { get; set; }
    public PagingResult<TransactionCategoryDto> GetAllSearch(PagingRequest pagingRequest)
    {
        var result = _unitOfWork.Repository<AcTransactionCategory>().GetAllQueryable().ToPagingResult(pagingRequest);
        // Paging is applied to the entity query first, and the whole paging result is then mapped,
        // so items and paging data come back together as DTOs.
        return _mapper.Map<PagingResult<AcTransactionCategory>, PagingResult<TransactionCategoryDto>>(result);
    }

    public List<TransactionCategoryDto> GetAll()
    {
        var result = _unitOfWork.Repository<AcTransactionCategory>().GetAll().ToList();
        return _mapper.Map<List<AcTransactionCategory>, List<TransactionCategoryDto>>(result);
    }

    public TransactionCategoryDto GetById(int id)
    {
        var result = _unitOfWork.Repository<AcTransactionCategory>().GetById(id);
        return _mapper.Map<AcTransactionCategory, TransactionCategoryDto>(result);
    }
    public List<TransactionCategoryDto> GetTransactionCategoriesList()
    {
        // Projects only the code and both names inside the query, unlike GetAll, which loads and
        // maps full entities.
        return _unitOfWork.Repository<AcTransactionCategory>().GetAllQueryable()
            .Select(s => new TransactionCategoryDto
            {
                TransactionCategoryCode = s.TransactionCategoryCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name
            }).ToList();
    }
    public int Save(TransactionCategoryDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        // Mapped once before the branch, so insert and edit both start from the model's values.
        var acTransactionCategory = _mapper.Map<AcTransactionCategory>(model);
        // An id of 0 means insert; any other id edits that category, and the id overrides whatever
        // code the model holds.
        if (id.Equals(0))
        {
            _unitOfWork.Repository<AcTransactionCategory>().Add(acTransactionCategory);
        }
        else
        {
            acTransactionCategory.TransactionCategoryCode = id;
            _unitOfWork.Repository<AcTransactionCategory>().Edit(id, acTransactionCategory);

        }

        var status = _unitOfWork.Commit();
        // Copied after Commit so that an insert returns the generated key to the caller.
        model.TransactionCategoryCode = acTransactionCategory.TransactionCategoryCode;
        return status;
    }
    public int Delete(int id)
    {
        _unitOfWork.LogData = LogData;
        // Loaded before the usage check, but nothing is removed or committed if that check throws.
        var c = _unitOfWork.Repository<AcTransactionCategory>().GetById(id);
        // Blocks the delete while any transaction still refers to this category.
        if(_unitOfWork.Repository<AcTransaction>().GetAllQueryable().Where(a=>a.TransactionCategoryCode==id).Count() > 0)
        {
            throw new CustomException(AdminCommRes.MsgTransactionCategoryRelatedToTransactions);
        }
        _unitOfWork.Repository<AcTransactionCategory>().Remove(c);
        return _unitOfWork.Commit();
    }
}
