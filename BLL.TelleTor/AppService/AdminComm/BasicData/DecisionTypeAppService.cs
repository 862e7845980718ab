/*
 * Manages decision types with AutoMapper and the unit of work, and deletes rows outright instead
 * of marking a status. Save checks the Arabic name, English name and serial against other rows
 * through CheckExistProps, and throws the first clash as a CustomException before adding or
 * editing. Delete refuses a type that is still used by any decision. Both writes pass LogData to
 * the unit of work and return the result of Commit.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using Models.TelleTor.Resource;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class DecisionTypeAppService : IDecisionTypeAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        public LogData LogData { get; set; }
        public DecisionTypeAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Pages the entity query first and then maps the whole PagingResult, so paging runs on
        /// AcDecisionType rows rather than on DTOs.
        /// </summary>
        public PagingResult<DecisionTypeDto> GetAll(PagingRequest pagingRequest)
        {
            var decisionTypeModelPagingResult = _unitOfWork.Repository<AcDecisionType>().GetAllQueryable().ToPagingResult(pagingRequest);
            var decisionTypeDtoPagingResult = _mapper.Map<PagingResult<AcDecisionType>, PagingResult<DecisionTypeDto>>(decisionTypeModelPagingResult);
            return decisionTypeDtoPagingResult;

        }

        public List<DecisionTypeDto> GetAll()
        {
            var manualResponseModelList = _unitOfWork.Repository<AcDecisionType>().GetAll().ToList();
            var manualResponseDtoList = _mapper.Map<List<AcDecisionType>, List<DecisionTypeDto>>(manualResponseModelList);
            return manualResponseDtoList;

        }
        public DecisionTypeDto GetById(int id)
        {
            var decisionTypeModel = _unitOfWork.Repository<AcDecisionType>().GetById(id);
            var decisionTypeDto = _mapper.Map<AcDecisionType, DecisionTypeDto>(decisionTypeModel);
            return decisionTypeDto;

        }
        /// <summary>
        /// Removes the row for good once no AcDecision refers to it. A referenced type throws a
        /// CustomException, and nothing is committed.
        /// </summary>
        public int Delete(int id)
        {
            _unitOfWork.LogData = LogData;
            var decisionModel = _unitOfWork.Repository<AcDecisionType>().GetById(id);


            // Counts decisions whose DecisionTypeCode equals the loaded type's code. Any count
            // above zero blocks the delete.
            int decisionTypeCount = _unitOfWork.Repository<AcDecision>()
                                  .GetAllQueryable()
                                  .Where(t => t.DecisionTypeCode == decisionModel.DecisionTypeCode).Count();

            if (decisionTypeCount > 0)
            {
                throw new CustomException(AdminCommRes.MsgDecisionTypeRelatedToDecision);
            }
         _unitOfWork.Repository<AcDecisionType>().Remove(decisionModel);
         return _unitOfWork.Commit();


        }
        /// <summary>
        /// Inserts when id is 0 and otherwise edits the row with that id. The uniqueness check runs
        /// on both paths before any change, and the saved key is copied back to the DTO after
        /// Commit.
        /// </summary>
        public int Save(DecisionTypeDto model, int id = 0)
        {
            _unitOfWork.LogData = LogData;
            var decisionTypeModel = _mapper.Map<AcDecisionType>(model);
            if (id == 0)
            {
                // With id 0, the exclusion in the Is...Exist queries only skips a row coded 0, so
                // the new values are compared with every stored type whose code is not 0.
                string checkExistRes = CheckExistProps(0, decisionTypeModel);
                if (checkExistRes != "false")
                    throw new CustomException(checkExistRes);

                _unitOfWork.Repository<AcDecisionType>().Add(decisionTypeModel);
            }
            else
            {
                string checkExistRes = CheckExistProps(id, decisionTypeModel);
                if (checkExistRes != "false")
                    throw new CustomException(checkExistRes);

                decisionTypeModel.DecisionTypeCode = id;
                _unitOfWork.Repository<AcDecisionType>().Edit(id, decisionTypeModel);
            }
            
            int res = _unitOfWork.Commit();
            model.DecisionTypeCode = decisionTypeModel.DecisionTypeCode;
            return res;
        }

        /// <summary>
        /// Returns true when a type with a different code already has this serial. The two name
        /// checks below follow the same pattern on Name and Arabic_Name.
        /// </summary>
        public bool IsDecisionTypeSerialExist(int? decisionTypeCode, string decisionTypeSerial)
        {
            return _unitOfWork.Repository<AcDecisionType>().GetAllQueryable().Where(p => p.DecisionTypeCode != decisionTypeCode && p.DecisionTypeSerial == decisionTypeSerial).Any();
        }
        public bool IsEnglishNameAvailableExist(int? decisionTypeCode, string enName)
        {
            return _unitOfWork.Repository<AcDecisionType>().GetAllQueryable().Where(p => p.DecisionTypeCode != decisionTypeCode && p.Name == enName).Any();
        }
        public bool IsArabicNameAvailableExist(int? decisionTypeCode, string arabicName)
        {
            return _unitOfWork.Repository<AcDecisionType>().GetAllQueryable().Where(p => p.DecisionTypeCode != decisionTypeCode && p.Arabic_Name == arabicName).Any();
        }

        /// <summary>
        /// Returns the resource message for the first clash, checked in the order Arabic name,
        /// English name, serial. The literal string "false" means no clash, and Save compares its
        /// result against that string.
        /// </summary>
        public string CheckExistProps(int id, AcDecisionType acDecisionType)
        {

            if (IsArabicNameAvailableExist(id, acDecisionType.Arabic_Name))
                return AdminCommRes.ArabicNameExist;
            if (IsEnglishNameAvailableExist(id, acDecisionType.Name))
                return AdminCommRes.EnglishNameExist;
            if (IsDecisionTypeSerialExist(id, acDecisionType.DecisionTypeSerial))
                return AdminCommRes.MsgDecisionTypeSerialAlredyExist;

            return "false";
        }
    }
}
