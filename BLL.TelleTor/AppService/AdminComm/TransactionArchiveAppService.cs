/*
 * Builds a paged list of archived transactions visible to the searching user. It first decides the
 * user's authority kind from the authority codes in the search, which chooses either all
 * transactions or only those tied to the user's authorities. It then applies the optional search
 * filters and keeps transactions with status code 5 that are dated outside the current year. Each
 * row is projected to a DTO with names in the current language, then ordered, and paged by
 * ToPagingResult.
 */
using System;
using DAL.TelleTor.UnitOfWork;
using AutoMapper;
using DAL.TelleTor;
using System.Linq.Expressions;
using System.Linq;
using DAL.TelleTor.Entities.AdminComm;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm;
using AD = DAL.TelleTor.ApplicationContext;
using Models.TelleTor.AdminComm.BasicData;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class TransactionArchiveAppService : ITransactionArchiveAppService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        
        public LogData LogData { get; set; }

        public TransactionArchiveAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        public PagingResult<ArchivedTransactionDto> GetArchivedTransactions(TransactionSearch search)
        {
            // An empty authority list returns an empty result at once. MyAuthoritiesIdz must not
            // be null, since Any() throws on null.
            if(!search.MyAuthoritiesIdz.Any())
            {
                return new();
            }

            // Transactions dated in this UTC year are excluded below, so near New Year the
            // boundary follows UTC, not local time.
            var year = DateTime.UtcNow.Year;
            // A null location becomes 0, so only transactions tied to location 0 match.
            var locationCode = search.LocationCode??0;
            // Any non-zero value means external, e.g. 1 gives true. A null value turns into false,
            // but the filter that uses it is then skipped.
            var isExternal = Convert.ToBoolean(search.SrchIsExternal??0);

            int acUserAuthorityKind;

            //المستخدم من مكتب اعتماد واحد
            if (search.MyAuthoritiesIdz.Count() <= 1)
            {
                // Here the list holds exactly one code, because it is not empty. First() throws if
                // AC_Authority has no row for that code.
                acUserAuthorityKind = _unitOfWork.Repository<AC_Authority>().GetAllQueryable()
                    .Where(p => search.MyAuthoritiesIdz.Contains(p.AuthorityCode)).First().AuthorityKind;
            }
            else //المستخدم من أكثر من مكتب اعتماد
            {
                // Several authorities give kind 3, which falls through to the restricted branch
                // below.
                acUserAuthorityKind = 3;
            }

            IQueryable<AcTransaction> allTransactions;
            if (acUserAuthorityKind == 1) //حساب إداري
            {
                allTransactions = _unitOfWork.TransactionRepo.GetAllQueryable(); //جلب كل المعاملات
            }
            else if (acUserAuthorityKind == 2 && search.SrchACMode == (int)ACModeEnum.WithACMode) //اعتمادات
            {
                // Kind 2 sees everything only in WithACMode. Otherwise it is restricted like any
                // other kind.
                allTransactions = _unitOfWork.TransactionRepo.GetAllQueryable(); 
            }
            else
            {
                //   جميع المعاملات    مستخدم من القطاع الأساسي أو مستخدم اعتماد أو مستخدم من أكثر من مكتب اعتماد
                var transIdz = _unitOfWork.Repository<AcTransactionAuthority>().GetAllQueryable()
                            .Where(p => search.MyAuthoritiesIdz.Contains(p.AuthorityCode)).Select(p => p.TransactionCode).Distinct();

                // transIdz stays a subquery. A transaction matches if one of the user's
                // authorities issued it or is linked to it through AcTransactionAuthority.
                allTransactions = _unitOfWork.TransactionRepo.GetAllQueryable()
                    .Where(p => search.MyAuthoritiesIdz.Contains(p.AuthorityCode) || transIdz.Contains(p.TransactionCode)).AsQueryable();
            }

            // Location matches the main location or any extra one. Each null or empty search field
            // skips its own filter. The date bounds compare the date part and include both ends. A
            // 150-character subject is cut to its first 100 characters plus " ...". Arabic names
            // are used when the current language is the default one. Rows are ordered by serial,
            // then by newest date.
            var transItems = allTransactions
                .Where(p => p.LocationCode == locationCode || p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode))
                .Where(p => search.SrchTransactionSerial == null || p.TransactionSerial == search.SrchTransactionSerial)
                .Where(p => string.IsNullOrEmpty(search.SrchSubject) || p.Subject.Contains(search.SrchSubject))
                .Where(P => search.SrchTransactionDate == null || P.TransactionDate.Date >= search.SrchTransactionDate)
                .Where(p => search.SrchToTransactionDate == null || p.TransactionDate.Date <= search.SrchToTransactionDate)
                .Where(p => search.SrchPriorityDegreeCode == null || p.PriorityDegreeCode == search.SrchPriorityDegreeCode)
                .Where(p => search.SrchIsExternal == null || p.IsExternal == isExternal)
                .Where(p => search.SrchAuthorityCode == null || p.AuthorityCode == search.SrchAuthorityCode)
                .Where(p => p.TransactionDate.Year != year && p.TransactionStatusCode == 5)
                .Select(p => new ArchivedTransactionDto
                {
                    TransactionCode = p.TransactionCode,
                    TransactionSerial = p.TransactionSerial,
                    TransactionYear = p.TransactionYear,
                    AuthoritySerial = p.AuthoritySerial,
                    TransactionDate = p.TransactionDate,
                    AuthorityName = AD.AppConfiguration.CurrentLanguage == SharedKernel.GlobalConstant.DefaultLanguage ? p.AuthorityRelease.Arabic_Name : p.AuthorityRelease.Name,
                    Subject = p.Subject.Length > 100 ? p.Subject.Substring(0, 100) + " ..." : p.Subject,
                    PriorityDegreeName = AD.AppConfiguration.CurrentLanguage == SharedKernel.GlobalConstant.DefaultLanguage ? p.PriorityDegree.Arabic_Name : p.PriorityDegree.Name,
                    IsExternal = p.IsExternal,
                    LocationCode = p.LocationCode,
                    PriorityDegree = new PriorityDegreeDto
                    {
                        DegreeColor= p.PriorityDegree.DegreeColor                 
                    }
                })
                .OrderBy(p => p.TransactionSerial).ThenByDescending(p => p.TransactionDate).AsQueryable().ToPagingResult(search.PagingRequest);

            // The result holds only the page chosen by search.PagingRequest.
            return transItems;
        }
    }
}
