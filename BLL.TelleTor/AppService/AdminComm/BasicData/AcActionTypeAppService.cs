/*
 * Maintains the action-type lookup list: it lists entries paged or whole, fetches one by code,
 * projects a code-and-names list, and saves or deletes entries through the shared unit of work.
 * Most reads map entities to ActionTypeDto with AutoMapper. GetActionTypes instead builds the
 * three fields inside the query itself. Delete and Save first copy this service's LogData onto the
 * unit of work, then stage the change and commit it, returning the commit's result to the caller.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm.BasicData;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Models.TelleTor.Resource;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class AcActionTypeAppService : IAcActionTypeAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;

        private readonly IMapper _mapper;
        /// <summary>
        /// Set by the caller before Delete or Save; both methods copy it onto the unit of work
        /// before staging any change.
        /// </summary>
        public LogData LogData { get; set; }

        public AcActionTypeAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Pages the raw entity query first, then maps the whole page result; when the mapping
        /// yields null, an empty PagingResult is returned in its place.
        /// </summary>
        public PagingResult<ActionTypeDto> GetAll(PagingRequest pagingRequest)
        {
            var actionTypes = _unitOfWork.Repository<AcActionType>().GetAllQueryable().ToPagingResult(pagingRequest);
            var actionTypeDtos = _mapper.Map<PagingResult<AcActionType>, PagingResult<ActionTypeDto>>(actionTypes);
            if (actionTypeDtos == null)
            {
                return new PagingResult<ActionTypeDto>();
            }
            return actionTypeDtos;
        }

        public List<ActionTypeDto> GetAll()
        {
            var actionTypes = _unitOfWork.Repository<AcActionType>().GetAll().ToList();
            return _mapper.Map<List<AcActionType>, List<ActionTypeDto>>(actionTypes);
        }

        public ActionTypeDto GetById(int id)
        {
            var actionType = _unitOfWork.Repository<AcActionType>().GetById(id);
            return _mapper.Map<AcActionType, ActionTypeDto>(actionType);
        }

        public List<ActionTypeDto> GetActionTypes()
        {
            var actionTypes = _unitOfWork.Repository<AcActionType>().GetAllQueryable();
            return actionTypes.Select(s => new ActionTypeDto
            {
                ActionTypeCode = s.ActionTypeCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
            }).ToList();
        }

        public int Delete(int id)
        {
            _unitOfWork.LogData = LogData;
            var actionType = _unitOfWork.Repository<AcActionType>().GetById(id);
            // If any transaction authority still carries this code, a CustomException is thrown
            // before Remove runs, so nothing is staged or committed.
            if (_unitOfWork.Repository<AcTransactionAuthority>().GetAllQueryable().Where(a => a.ActionTypeCode == id).Count() > 0)
                throw new CustomException(AdminCommRes.MsgActionTypeRelatedToTransactions);

            _unitOfWork.Repository<AcActionType>().Remove(actionType);

            return _unitOfWork.Commit();
        }

        public int Save(ActionTypeDto model, int id = 0)
        {
            _unitOfWork.LogData = LogData;
            AcActionType actionType = _mapper.Map<AcActionType>(model);

            if (id == 0)
            {
                _unitOfWork.Repository<AcActionType>().Add(actionType);
            }
            else
            {
                // On edit the id argument overrides any code carried in the model, so the entity
                // is edited under id.
                actionType.ActionTypeCode = id;
                _unitOfWork.Repository<AcActionType>().Edit(id, actionType);
            }

            int retRes = _unitOfWork.Commit();
            // Copies the entity's code back into the model after Commit, so after an add the
            // caller can read the code the saved entity holds.
            model.ActionTypeCode = actionType.ActionTypeCode;
            return retRes;
        }

    }
}
