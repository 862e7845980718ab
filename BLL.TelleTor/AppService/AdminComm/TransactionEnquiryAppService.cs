/*
 * Stores an injected unit of work and AutoMapper mapper for transaction enquiries. The class has
 * only its constructor and a settable LogData property, and no method uses either dependency.
 */
using DAL.TelleTor.UnitOfWork;
using AutoMapper;
using DAL.TelleTor;
using System.Linq.Expressions;
using DAL.TelleTor.Entities.AdminComm;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm;
using AD = DAL.TelleTor.ApplicationContext;
using Models.TelleTor.AdminComm.BasicData;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class TransactionEnquiryAppService : ITransactionEnquiryAppService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        
        public LogData LogData { get; set; }

        public TransactionEnquiryAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            // Both dependencies are stored as given, with no null check.
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
    }
}
