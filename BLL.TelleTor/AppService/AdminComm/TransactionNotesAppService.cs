/*
 * Reads and writes transaction notes through the unit of work's generic repository, with
 * AutoMapper converting between AcTransactionNote entities and TransactionNotesDto in both
 * directions. Save hands the LogData property to the unit of work before it writes, so LogData
 * should be set before Save is called; each Save then commits either an insert or an update in one
 * call.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm;
using System.Collections.Generic;
using System.Linq;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class TransactionNotesAppService : ITransactionNotesAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        public LogData LogData { get; set; }

        public TransactionNotesAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        public List<TransactionNotesDto> GetTransactionNotes(int transactionCode, int createdBy)
        {
            // Filters on both transaction code and creator, so notes other users wrote on the same
            // transaction are left out; ToList runs the query before mapping.
            var query = _unitOfWork.Repository<AcTransactionNote>().GetAllQueryable().Where(p => p.TransactionCode == transactionCode && p.CreatedBy == createdBy).ToList();
            return _mapper.Map<List<TransactionNotesDto>>(query);
        }
        public TransactionNotesDto GetById(int id)
        {
            var entity = _unitOfWork.Repository<AcTransactionNote>().GetById(id);
            return _mapper.Map<TransactionNotesDto>(entity);
        }

        public void Save(TransactionNotesDto model, int id = 0)
        {
            _unitOfWork.LogData = LogData;
            var entity = _mapper.Map<AcTransactionNote>(model);
            // An id of 0 inserts a new note; any other id overwrites the mapped entity's
            // TransactionNoteCode with that id and updates the existing row, so the key carried by
            // the model is not used.
            if (id == 0)
            {
                _unitOfWork.Repository<AcTransactionNote>().Add(entity);
            }
            else
            {
                entity.TransactionNoteCode = id;
                _unitOfWork.Repository<AcTransactionNote>().Edit(id, entity);
            }
            // Nothing is stored until Commit, which runs on both the insert and the update path.
            _unitOfWork.Commit();
        }


    }
}
