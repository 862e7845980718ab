/*
 * Builds the lists behind pending-transaction statistics for one authority.
 * GetTransactionModelsPending first loads candidate transactions with GetPendingTransactions. That
 * method's filter depends on whether the authority is the Ceo kind, the Ac kind under WithACMode,
 * or any other kind. For each candidate, PendingAuthorityCode then works out which authority the
 * transaction is waiting on, and the caller looks up that authority's display name. The type
 * argument decides what is kept: type 1 keeps transactions pending on the caller's own authority,
 * and type 2 keeps those pending elsewhere.
 */
using AutoMapper;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class TransactionsPendingStatisticsAppService : ITransactionsPendingStatisticsAppService
    {

        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        public LogData LogData { get; set; }
        public SendMailData SendMailData { get; set; }
        public TransactionsPendingStatisticsAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Returns an empty list when authorityCode is null, and also for any type other than 1 or
        /// 2, because neither side of the final test can then match.
        /// </summary>
        public List<TransactionsForPendingStatisticsDto> GetTransactionModelsPending(int? authorityCode, int acAuthorityCode, int ceoAuthorityCode, int acMode, int type, byte locationCode)
        {
            List<TransactionsForPendingStatisticsDto> list = [];

            if (authorityCode == null)
                return list;

            var transactions = GetPendingTransactions(authorityCode, acMode, locationCode);
            // The flag is read once for the whole loop instead of once per transaction; it decides
            // whether the latest history entry's export authority takes priority inside
            // PendingAuthorityCode.
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
            foreach (TransactionsForPendingStatisticsDto transaction in transactions)
            {
                var pendingAuthorityCode = PendingAuthorityCode(transaction, authorityCode ?? 0, acAuthorityCode, ceoAuthorityCode, isPendingOnOneAuthority);

                TransactionsForPendingStatisticsDto transactionModel = transaction;
                var authority = _unitOfWork.AuthorityRepo.GetById(pendingAuthorityCode);
                // When no authority matches the resolved code, pendingAuthority stays null and
                // PendingAuthorityName is not set, but the transaction can still be added below.
                AuthorityDto? pendingAuthority = authority == null ? null : new AuthorityDto()
                {
                    AuthoritySerial = authority.AuthoritySerial,
                    Name = authority.Name,
                    Arabic_Name = authority.Arabic_Name
                };

                if (pendingAuthority != null)
                    transactionModel.PendingAuthorityName = AppConfiguration.IsArabicLanguage ? pendingAuthority!.Arabic_Name : pendingAuthority!.Name;
                // && binds tighter than ||, so this reads as (type 1 and pending here) or (type 2
                // and pending elsewhere). Example: with authorityCode 12 and a resolved code of
                // 12, type 1 keeps the row and type 2 drops it; a resolved code of 40 reverses
                // that.
                if (type == 1 && pendingAuthorityCode == authorityCode || type == 2 && pendingAuthorityCode != authorityCode)
                {
                    list.Add(transactionModel);
                }
            }
            return list;
        }
        /// <summary>
        /// authorityCode must not be null, because .Value is read directly below;
        /// GetTransactionModelsPending returns early on null before calling this.
        /// </summary>
        private List<TransactionsForPendingStatisticsDto> GetPendingTransactions(int? authorityCode, int acMode, byte locationCode)
        {

            int authCode = authorityCode ?? 0;
            var authorityKind = _unitOfWork.AuthorityRepo.GetAuthorityKind(authorityCode.Value);
            IQueryable<AcTransaction> pendingTransactions;
            // A Ceo-kind authority sees the same transactions as the default branch, plus every
            // transaction with status code 3, whoever owns it.
            if (authorityKind == AuthorityKind.Ceo_Authority)
            {
                pendingTransactions = _unitOfWork.TransactionRepo.GetAllQueryable()
                                        .Where(p => (p.AuthorityCode == authCode && p.TransactionStatusCode != 5 && p.TransactionStatusCode != 1) ||
                                                    (p.TransactionAuthorities.Select(s => s.AuthorityCode).Contains(authCode) && (p.TransactionStatusCode == 4 || p.TransactionStatusCode == 7)) ||
                                                    (p.TransactionStatusCode == 3))
                                        .AsQueryable();
            }
            else if ((authorityKind == AuthorityKind.Ac_Authority) && acMode == (int)ACModeEnum.WithACMode)
            {
                // An Ac-kind authority in WithACMode is matched by location instead of by
                // authority. It sees transactions whose own location, or any linked transaction
                // location, equals locationCode, excluding status codes 5 and 1.
                pendingTransactions = _unitOfWork.TransactionRepo.GetAllQueryable()
                                           .Where(p => (p.LocationCode == locationCode || p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode)))
                                           .Where(p => p.TransactionStatusCode != 5 && p.TransactionStatusCode != 1)
                                           .AsQueryable();
            }
            else
            {
                // Default: transactions owned by the authority that are not in status 5 or 1, or
                // transactions it is linked to through TransactionAuthorities while in status 4 or
                // 7.
                pendingTransactions = _unitOfWork.TransactionRepo.GetAllQueryable()
                                  .Where(p => (p.AuthorityCode == authCode && p.TransactionStatusCode != 5 && p.TransactionStatusCode != 1) ||
                                              (p.TransactionAuthorities.Select(s => s.AuthorityCode).Contains(authCode) && (p.TransactionStatusCode == 4 || p.TransactionStatusCode == 7)))
                                  .AsQueryable();
            }


            // Comment is the note with the highest TransactionNoteCode, or null when the
            // transaction has none; the name fields follow AppConfiguration.IsArabicLanguage.
            return pendingTransactions.Select(p => new TransactionsForPendingStatisticsDto
            {
                TransactionStatusCode = p.TransactionStatusCode,
                AuthorityCode = p.AuthorityCode,
                TransactionCode = p.TransactionCode,
                TransactionSerial = p.TransactionSerial,
                TransactionYear = p.TransactionYear,
                AuthoritySerial = p.AuthoritySerial,
                TransactionDate = p.TransactionDate,
                Subject = p.Subject,
                PriorityDegreeName = AppConfiguration.IsArabicLanguage ? p.PriorityDegree.Arabic_Name : p.PriorityDegree.Name,
                TransactionStatusName = AppConfiguration.IsArabicLanguage ? p.TransactionStatusCodeNavigation.Arabic_Name : p.TransactionStatusCodeNavigation.Name,
                StatusColor = p.TransactionStatusCodeNavigation.StatusColor,
                IsExternal = p.IsExternal,
                PriorityDegree = new PriorityDegreeCustomDto { DegreeColor = p.PriorityDegree.DegreeColor },
                AuthorityName = AppConfiguration.IsArabicLanguage ? p.AuthorityRelease.Arabic_Name : p.AuthorityRelease.Name,
                LocationCode = p.LocationCode,
                Comment = p.TransactionNotes.OrderByDescending(o => o.TransactionNoteCode).Select(o => o.Note).FirstOrDefault(),
            }).ToList();
        }
        /// <summary>
        /// Tries its sources in a fixed order, and the first one that yields a code wins: the
        /// history entry (only when the flag is on), then the transaction's status, then the latest
        /// matching reply, then the TransactionAuthorities link.
        /// </summary>
        private int PendingAuthorityCode(TransactionsForPendingStatisticsDto transaction, int authCode, int acAuthorityCode, int ceoAuthorityCode, bool isPendingOnOneAuthority)
        {

            if (isPendingOnOneAuthority)
            {
                // With the flag on, the most recent history entry by ChangeDate wins if it carries
                // an export authority; if it has none, or there is no history, the status checks
                // below still apply.
                var trans = _unitOfWork.TransactionHistoryRepo.GetAllQueryable().Where(p => p.TransactionCode == transaction.TransactionCode).OrderByDescending(p => p.ChangeDate).FirstOrDefault()!;
                if (trans != null)
                {
                    if (trans.AuthorityExportCode != null)
                    {
                        return (int)trans.AuthorityExportCode;
                    }
                }
            }
            // The transaction's own status can route it to its owning authority, the Ac authority
            // or the Ceo authority before any reply is looked at.
            if (transaction.TransactionStatusCode == TransactionStatus.New || transaction.TransactionStatusCode == TransactionStatus.Rejected)
            {
                return transaction.AuthorityCode;
            }
            if (transaction.TransactionStatusCode == TransactionStatus.inPlanning)
            {
                return acAuthorityCode;
            }
            if (transaction.TransactionStatusCode == TransactionStatus.inMinute)
            {
                return ceoAuthorityCode;
            }
            // Only replies where the caller's authority is the replier or the export target count,
            // and the latest one by CreationDate decides.
            var reply = _unitOfWork.TransactionReplyRepo.GetAllQueryable().Where(p => p.TransactionCode == transaction.TransactionCode).Where(p => p.AuthorityCode == authCode || p.ExportAuthorityCode == authCode).OrderByDescending(p => p.CreationDate).FirstOrDefault()!;
            if (reply != null)
            {
                // The reply's status is mapped the same way as the transaction's status above,
                // except that New or Rejected points to the replying authority.
                if (reply.ReplyStatusCode == TransactionStatus.New || reply.ReplyStatusCode == TransactionStatus.Rejected)
                {
                    return reply.AuthorityCode;
                }
                else if (reply.ReplyStatusCode == TransactionStatus.inPlanning)
                {
                    return acAuthorityCode;
                }
                else if (reply.ReplyStatusCode == TransactionStatus.inMinute)
                {
                    return ceoAuthorityCode;
                }
                // For any other reply status, the transaction is pending on the reply's export
                // authority.
                return reply.ExportAuthorityCode;
            }
            else
            {
                // هذا في حال ما كان محولة تحويل عادي على الاتصال بين الجهات داخل الدائرة
                var auth = _unitOfWork.TransactionAuthorityRepo.GetAllQueryable().Where(p => p.TransactionCode == transaction.TransactionCode).Where(p => p.AuthorityCode == authCode && p.NeedReply).Select(p => p.AuthorityCode).FirstOrDefault();
                // Gives the caller's own code when it is linked to the transaction with NeedReply
                // set; otherwise FirstOrDefault yields 0.
                return auth;
            }
        }

    }
}
