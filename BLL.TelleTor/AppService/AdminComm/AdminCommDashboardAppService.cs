/*
 * Builds the data behind an admin communication dashboard. It produces counts and percentage
 * slices of transactions and enquiries, grouped by status, by who holds them pending, by authority
 * and by month. Each slice is returned as a chart item with a count, a share between 0 and 1
 * rounded to two places, a colour and a label picked by the current language. Most queries go
 * through the shared unit of work's repositories and are turned into lists before being counted in
 * memory. The two PendingAuthorityCode overloads decide which authority a transaction is pending
 * on, and the per-authority statistics methods loop over the list that the private
 * GetTransactionsStatistics overload returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using BLL.TelleTor.AppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Entities;
using DAL.TelleTor.UnitOfWork;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using Models.TelleTor;
using SharedKernel.Global;
using DALTATO.ExtensionMethods;

namespace BLL.TelleTor.AppService.AdminComm
{
    /// <summary>
    /// Every method here only reads data: none of the shown code adds, changes or saves entities
    /// through the unit of work.
    /// </summary>
    public class AdminCommDashboardAppService : TransactionAppService, IAdminCommDashboardAppService
    {
        /// <summary>
        /// The same unit of work is passed to the base class and to every AuthorityAppService
        /// created in GetAuthoritiesUserLocations, so all of their repository queries share it.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;

        /// <summary>
        /// Hands both dependencies to the base class and also keeps its own references, which this
        /// class's methods use directly.
        /// </summary>
        public AdminCommDashboardAppService(IUnitOfWork unitOfWork, IMapper mapper) : base(unitOfWork, mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        public AdminCommDashboardPrepareIndexDto GetPrepareIndex(TransactionSearch search)
        {
            AdminCommDashboardPrepareIndexDto result = new AdminCommDashboardPrepareIndexDto();
            // The acting user's code, taken from ConnectionManager; every privilege check below
            // and the employee-transaction count use it.
            int actionBy = ConnectionManager.ActionBy;

            // Each dashboard figure is filled only when its own privilege check passes. A figure
            // whose check fails keeps the default value the new DTO was created with, so callers
            // must not read a zero or null as a real count.
            if (_unitOfWork.CommonRepo.CheckAuthorization(actionBy, 2057))
            {
                // search.MyAuthoritiesIdz is copied with ToList here and again for the decisions
                // count. A null collection therefore throws as soon as either privilege passes.
                result.OutgoingTransactionCount = _unitOfWork.TransactionRepo.GetOutgoingTransactionsCount(search.MyAuthoritiesIdz.ToList());
            }

            if (_unitOfWork.CommonRepo.CheckAuthorization(actionBy, 2033))
            {
                // A fresh search carrying only the authority list, location and AC mode is used
                // for the incoming count. Any other filter fields set on the caller's search
                // cannot narrow this count.
                TransactionSearch transactionSearch = new TransactionSearch
                {
                    MyAuthoritiesIdz = search.MyAuthoritiesIdz,
                    LocationCode = search.LocationCode,
                    SrchACMode = search.SrchACMode
                };
                result.IncomingTransactionCount = GetIncomingTransactionsCount(transactionSearch);
            }

            if (_unitOfWork.CommonRepo.CheckAuthorization(actionBy, 2090))
            {
                // Unlike the other counts, this one filters by location and the acting user rather
                // than by the caller's authority list.
                result.EmpTransactionsCount = _unitOfWork.EmpTransactionRepo.GetEmpTransactionsCount(search.LocationCode, actionBy);
            }

            if (_unitOfWork.CommonRepo.CheckAuthorization(actionBy, 2040))
            {
                // Decisions are counted for the caller's authorities within the optional location
                // code. The count is passed to the repository exactly as given, so a null location
                // goes through unchanged.
                result.DecisionsCount = _unitOfWork.DecisionRepo.GetDecisionsCount(search.MyAuthoritiesIdz.ToList(), search.LocationCode);
            }

            // These four privilege codes form one group and are passed together to
            // CheckAuthorizationListPrivilege. The result of that list check decides whether the
            // location list is loaded.
            List<int> viewUserLocationsDashPrivilegeList = new List<int>() { 7027, 7028, 7029, 7030 };

            if (_unitOfWork.CommonRepo.CheckAuthorizationListPrivilege(actionBy, viewUserLocationsDashPrivilegeList))
            {
                // Only the code and the two names of each location are copied into LocationDto.
                // The rest of the entity is never mapped to the dashboard.
                List<LocationDto> userLocations = _unitOfWork.LocationRepo.GetListLocationsByIds(search.srchUserLocations).Select(s => new LocationDto
                {
                    LocationCode = s.LocationCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name
                }).ToList();
                result.UserLocations = userLocations;
            }
            // A second privilege group, checked as a list in the same way, controls the authority
            // list.
            List<int> viewUserAuthDashPrivilegeList = new List<int>() { 7026, 7025 };

            if (_unitOfWork.CommonRepo.CheckAuthorizationListPrivilege(actionBy, viewUserAuthDashPrivilegeList))
            {
                // A null location code becomes 0 through GetValueOrDefault before being passed to
                // GetUserAuthorities.
                result.UserAuthorities = GetUserAuthorities(actionBy, search.LocationCode.GetValueOrDefault());
            }

            return result;
        }

        /// <summary>
        /// Returns one chart slice for each non-canceled transaction status, giving each status's
        /// share of the transactions visible to the authority. The visible set depends on the
        /// authority kind and the AC mode. The list is empty when no authority is given or when
        /// nothing matches.
        /// </summary>
        public List<TransactionStatistic> GetTransactionsStatistics(int? authorityCode, int acMode, byte locationCode)
        {
            List<TransactionStatistic> transactionStatisticsResult = new List<TransactionStatistic>();
            byte authorityKind = 0;
            List<TransactionCustomDashboardDto> transPendingAuthoritiesResult = new List<TransactionCustomDashboardDto>();

            // The null check has to come before the authority-kind lookup and the cast to int just
            // below.
            if (authorityCode == null)
            {
                return transactionStatisticsResult;
            }

            authorityKind = _unitOfWork.AuthorityRepo.GetAuthorityKind(authorityCode.GetValueOrDefault());
            int authCode = (int)authorityCode;

            // An AC authority in AC mode sees transactions by location rather than by its own
            // authority code. All other cases are handled by the authority-based query in the else
            // branch.
            if (authorityKind == AuthorityKind.Ac_Authority && acMode == (int)ACModeEnum.WithACMode)
            {
                // Keeps transactions whose main location, or one of their extra transaction
                // locations, equals locationCode. The status condition keeps every status except
                // Canceled, because a Pending row is already not Canceled. The rows are then
                // grouped into one count per status.
                transPendingAuthoritiesResult = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => p.LocationCode == locationCode ||
                                                                                          p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode))
                                                .Where(p => p.TransactionStatusCode != TransactionStatus.Canceled ||
                                                            (p.AuthorityCode == authCode && p.TransactionStatusCode == TransactionStatus.Pending))
                                       .GroupBy(p => p.TransactionStatusCode)
                                       .Select(g => new TransactionCustomDashboardDto
                                       {
                                           TransactionsCount = g.Count(),
                                           TransactionStatusCode = g.Key,
                                       }).ToList();
            }
            else
            {
                // Keeps the authority's own transactions in any status except Canceled. It also
                // keeps Performed or PostPoned transactions in which the authority appears among
                // the transaction authorities. The rows are grouped into one count per status.
                transPendingAuthoritiesResult = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => (p.AuthorityCode == authCode && p.TransactionStatusCode != TransactionStatus.Canceled) ||
                                                                                                          (p.TransactionAuthorities.Select(p => p.AuthorityCode).Contains(authCode)
                                                                                                           && (p.TransactionStatusCode == TransactionStatus.Performed || p.TransactionStatusCode == TransactionStatus.PostPoned)))
                                        .GroupBy(p => p.TransactionStatusCode)
                                        .Select(g => new TransactionCustomDashboardDto
                                        {
                                            TransactionsCount = g.Count(),
                                            TransactionStatusCode = g.Key,
                                        }).ToList();
            }

            // This total is the denominator for every share below. It equals the number of
            // transactions that matched the query.
            int transCount = transPendingAuthoritiesResult.Sum(p => p.TransactionsCount);

            // When nothing matched, the status list is not loaded and an empty list is returned.
            // This also prevents a division by zero further down.
            if (transCount > 0)
            {
                // Lists every status except Canceled from the status table, so the chart shows a
                // slice for each status even when its count is zero.
                List<AcTransactionStatus> allTransStatus = _unitOfWork.Repository<AcTransactionStatus>()
                                                                .GetAllQueryable()
                                                                .Where(p => p.TransactionStatusCode != TransactionStatus.Canceled)
                                                                .ToList();
                foreach (AcTransactionStatus transStatus in allTransStatus)
                {
                    int count = 0;
                    double value = 0;
                    // Grouping by status code gives at most one row per status, so SingleOrDefault
                    // finds either that row or nothing. A status with no row keeps count 0 and
                    // value 0.
                    var item = transPendingAuthoritiesResult.SingleOrDefault(p => p.TransactionStatusCode == transStatus.TransactionStatusCode);
                    if (item != null)
                    {
                        count = item.TransactionsCount;
                        // The share is the status count over the total, rounded to two decimals.
                        // For example, 1 of 3 transactions gives 0.33.
                        value = Math.Round((double)item.TransactionsCount / transCount, 2);
                    }
                    // The colour comes from the status row, and the label is the Arabic or the
                    // plain name depending on the current language.
                    transactionStatisticsResult.Add(new TransactionStatistic()
                    {
                        count = count,
                        value = value,
                        color = transStatus.StatusColor,
                        category = AppConfiguration.IsArabicLanguage ? transStatus.Arabic_Name : transStatus.Name
                    });

                }
            }
            return transactionStatisticsResult;
        }


        /// <summary>
        /// Splits the transactions returned by GetPendingTransactions into those pending on the
        /// given authority and those pending on anyone else. It returns two slices, or an empty
        /// list when the authority is null or no transactions are found. The AC and CEO authority
        /// codes are used when a status maps to those roles.
        /// </summary>
        public List<TransactionStatistic> GetTransactionsPending(int? authorityCode, int acAuthorityCode,
                                                                 int ceoAuthorityCode, int acMode, byte locationCode)
        {
            // Reads the pending-on-one-authority switch from configuration before the null check,
            // so the lookup runs even when the method then returns empty. The stored value must be
            // text that Convert.ToBoolean accepts, or the call throws.
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
            List<TransactionStatistic> result = new List<TransactionStatistic>();
            if (authorityCode == null)
            {
                return result;
            }
            // Called only after the null check, because GetPendingTransactions reads
            // authorityCode.Value.
            List<TransactionCustomDashboardDto> transPendingAuthoritiesResult = GetPendingTransactions(authorityCode, acMode, locationCode);
            int meTrans = 0;
            int otherUserTrans = 0;

            foreach (TransactionCustomDashboardDto transaction in transPendingAuthoritiesResult)
            {
                // Runs PendingAuthorityCode for each transaction, and that method can run one or
                // two more queries per transaction. The cost of this loop grows with the number of
                // transactions.
                var authorityPendingCode = PendingAuthorityCode(transaction, authorityCode.GetValueOrDefault(),
                                                                acAuthorityCode, ceoAuthorityCode, isPendingOnOneAuthority);
                // Both sides are compared as int? values. A transaction counts as "mine" only when
                // its resolved pending authority equals the requested code, and every other
                // result, including 0, counts as "other".
                if (authorityPendingCode == authorityCode)
                {
                    meTrans++;
                }
                else
                {
                    otherUserTrans++;
                }
            }

            // At least one counter is positive inside this block, so the divisor meTrans +
            // otherUserTrans is never zero.
            if (meTrans > 0 || otherUserTrans > 0)
            {
                // The first slice, with field code 1, is the share pending on this authority. For
                // example, 3 mine and 1 other give value 0.75.
                result.Add(new TransactionStatistic()
                {
                    count = meTrans,
                    value = Math.Round((double)meTrans / (meTrans + otherUserTrans), 2),
                    color = AppConfiguration.IsArabicLanguage ? "#DA5430" : "#DA5430",
                    category = AppConfiguration.IsArabicLanguage ? "معلقة عندي" : "Pending from me",
                    FieldCode = 1
                });

                // The second slice, with field code 2, is the share pending on others. With the
                // same 3 and 1 it gives 0.25, so the two values add up to about 1 after rounding.
                result.Add(new TransactionStatistic()
                {
                    count = otherUserTrans,
                    value = Math.Round((double)otherUserTrans / (meTrans + otherUserTrans), 2),
                    color = AppConfiguration.IsArabicLanguage ? "#5cb85c" : "#5cb85c",
                    category = AppConfiguration.IsArabicLanguage ? "معلقة عند آخرين" : "Pending from others",
                    FieldCode = 2
                });
            }
            return result;
        }

        /// <summary>
        /// Builds the candidate transactions for the pending split, choosing the query by authority
        /// kind and AC mode. Only the status, the owning authority and the transaction code are
        /// projected. Callers must pass a non-null authorityCode, because .Value is read directly.
        /// </summary>
        private List<TransactionCustomDashboardDto> GetPendingTransactions(int? authorityCode, int acMode, byte locationCode)
        {
            List<TransactionCustomDashboardDto> res = new List<TransactionCustomDashboardDto>();
            byte authorityKind = 0;
            int authCode = authorityCode.GetValueOrDefault();
            // authorityKind is read from the repository for this authority. The branches below
            // pick a query by comparing it with the CEO and AC kinds.
            authorityKind = _unitOfWork.AuthorityRepo.GetAuthorityKind(authorityCode.Value);


            IQueryable<AcTransaction> transaction;
            // The CEO authority kind is checked first, so a CEO authority never uses the
            // location-based AC query, even in AC mode.
            if (authorityKind == AuthorityKind.Ceo_Authority)
            {
                // Because && binds tighter than ||, the last condition stands alone. Every Issued
                // transaction is included whatever its authority, along with the CEO's own
                // transactions that are not canceled or pending, and Performed or PostPoned
                // transactions in which it is a transaction authority.
                transaction = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => (p.AuthorityCode == authCode && p.TransactionStatusCode != TransactionStatus.Canceled
                                                                                    && p.TransactionStatusCode != TransactionStatus.Pending) ||
                                                                                     (p.TransactionAuthorities.Select(p => p.AuthorityCode).Contains(authCode)
                                                                                     && (p.TransactionStatusCode == TransactionStatus.Performed || p.TransactionStatusCode == TransactionStatus.PostPoned)
                                                                                     || p.TransactionStatusCode == TransactionStatus.Issued)).AsQueryable();
            }
            else if (authorityKind == AuthorityKind.Ac_Authority && acMode == (int)ACModeEnum.WithACMode)
            {
                // An AC authority in AC mode gets every transaction at the location, or carrying
                // the location in its extra locations, except canceled and pending ones.
                transaction = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => (p.LocationCode == locationCode ||
                                                                                          p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode)) &&
                                                                                         (p.TransactionStatusCode != TransactionStatus.Canceled &&
                                                                                            p.TransactionStatusCode != TransactionStatus.Pending)
                                       );
            }
            else
            {
                // Any other authority gets its own transactions that are not canceled or pending,
                // plus Performed or PostPoned transactions that list it as a transaction
                // authority.
                transaction = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => (p.AuthorityCode == authCode && p.TransactionStatusCode != TransactionStatus.Canceled &&
                                                                                        p.TransactionStatusCode != TransactionStatus.Pending) ||
                                                                                          (p.TransactionAuthorities.Select(p => p.AuthorityCode).Contains(authCode)
                                                                                           && (p.TransactionStatusCode == TransactionStatus.Performed ||
                                                                                                p.TransactionStatusCode == TransactionStatus.PostPoned))
                                       );
            }

            // Projecting to the DTO before ToList means only these three columns are read from the
            // database.
            return transaction.Select(p => new TransactionCustomDashboardDto()
            {
                TransactionStatusCode = p.TransactionStatusCode,
                AuthorityCode = p.AuthorityCode,
                TransactionCode = p.TransactionCode
            }).ToList();
        }

        /// <summary>
        /// Decides which authority code a transaction is currently pending on. It uses the latest
        /// history export code when the single-authority switch is on, and otherwise maps the
        /// transaction's status, its latest relevant reply, or its reply-required authority row. It
        /// returns 0 when none of these gives a code.
        /// </summary>
        private int PendingAuthorityCode(TransactionCustomDashboardDto transaction, int authCode,
                                         int acAuthorityCode, int ceoAuthorityCode, bool isPendingOnOneAuthority)
        {
            // When the switch is on, the latest history entry by ChangeDate takes priority over
            // every status rule below. If there is no history, or its export code is null, the
            // status rules run as usual.
            if (isPendingOnOneAuthority)
            {
                AcTransactionHistory lastHistory = _unitOfWork.TransactionHistoryRepo.GetAllQueryable().Where(p => p.TransactionCode == transaction.TransactionCode)
                                                   .OrderByDescending(p => p.ChangeDate).FirstOrDefault();

                if (lastHistory != null)
                {
                    if (lastHistory.AuthorityExportCode != null)
                    {
                        return lastHistory.AuthorityExportCode.GetValueOrDefault();
                    }
                }
            }
            // Pending and Correction transactions are held by their own owning authority.
            if (transaction.TransactionStatusCode == TransactionStatus.Pending ||
                transaction.TransactionStatusCode == TransactionStatus.Correction)
            {
                return transaction.AuthorityCode;
            }
            else if (transaction.TransactionStatusCode == TransactionStatus.Incoming)
            {
                // Incoming transactions are treated as pending on the AC authority passed in by
                // the caller, and Issued ones on the CEO authority.
                return acAuthorityCode;
            }
            else if (transaction.TransactionStatusCode == TransactionStatus.Issued)
            {
                return ceoAuthorityCode;
            }
            else
            {
                // For any other status, the latest reply by CreationDate is taken from replies in
                // which the authority is either the replying authority or the export authority.
                AcTransactionReply transactionReply = _unitOfWork.TransactionReplyRepo.GetAllQueryable()
                                                   .Where(p => p.TransactionCode == transaction.TransactionCode)
                                                   .Where(p => p.AuthorityCode == authCode || p.ExportAuthorityCode == authCode)
                                                   .OrderByDescending(p => p.CreationDate).FirstOrDefault();

                if (transactionReply != null)
                {
                    // The reply's status goes through the same mapping as the transaction status
                    // above. Any other reply status falls through to the reply's export authority.
                    if (transactionReply.ReplyStatusCode == TransactionStatus.Pending ||
                        transactionReply.ReplyStatusCode == TransactionStatus.Correction)
                    {
                        return transactionReply.AuthorityCode;
                    }
                    else if (transactionReply.ReplyStatusCode == TransactionStatus.Incoming)
                    {
                        return acAuthorityCode;
                    }
                    else if (transactionReply.ReplyStatusCode == TransactionStatus.Issued)
                    {
                        return ceoAuthorityCode;
                    }
                    else
                    {
                        return transactionReply.ExportAuthorityCode;
                    }
                }
                else
                {
                    // With no matching reply, the transaction is pending on authCode only when an
                    // authority row for it is marked NeedReply. FirstOrDefault on an int
                    // projection yields 0 when there is no such row.
                    int pendingAuthCode = _unitOfWork.TransactionAuthorityRepo.GetAllQueryable()
                                                       .Where(p => p.TransactionCode == transaction.TransactionCode)
                                                       .Where(p => p.AuthorityCode == authCode && p.NeedReply)
                                                       .Select(p => p.AuthorityCode).FirstOrDefault();

                    // A result of 0 never equals a real authority code in the caller's comparison,
                    // so such a transaction counts as pending on others.
                    return pendingAuthCode;
                }
            }

        }

        ///GetTransactionAuthoritiesStatistics
        public List<TransactionStatistic> GetTransactionAuthoritiesStatistics(int? authorityCode, DateTime dtFromDate,
                                                                    DateTime dtToDate, List<int> srchUserLocations)
        {
            // Loads the non-pending transactions in the date range and locations once. For each
            // authority in scope it counts the matched transactions as pending or finished and
            // adds the image-based transactions. All authorities are summed into three slices.
            List<TransactionDetailDto> transactions = GetTransactionsStatistics(authorityCode, dtFromDate, dtToDate, srchUserLocations);

            List<TransactionStatistic> transactionStatisticsResult = new List<TransactionStatistic>();
            // Starts from every authority at the user's locations. When a positive code is given,
            // the list is narrowed to that single authority.
            List<AuthorityDto> authoritiesUserLocations = GetAuthoritiesUserLocations(srchUserLocations);
            // A lifted comparison: a null authorityCode gives false here, so all authorities are
            // kept.
            if (authorityCode > 0)
            {
                authoritiesUserLocations = authoritiesUserLocations.Where(p => p.AuthorityCode == authorityCode).ToList();
            }

            // These counters are never reset inside the loop, so the three slices are totals over
            // all authorities, not per authority.
            int pendingTransactionCount = 0, finishedTransactionCount = 0, TransactionImageCount = 0, transactionCount = 0;
            foreach (var authority in authoritiesUserLocations)
            {
                int? authCode = authority.AuthorityCode;
                foreach (var trans in transactions)
                {
                    // Only the reply-required authorities were projected into
                    // TransactionAuthorities, so a transaction counts for an authority only when
                    // that authority must reply to it.
                    if (trans.TransactionAuthorities.Select(s => s.AuthorityCode).Contains(authCode.GetValueOrDefault()))
                    {
                        // Uses the public overload, which looks only at the latest history export
                        // code. Each transaction and authority pair costs one query.
                        var transPendingAuthCode = PendingAuthorityCode(trans.TransactionCode.GetValueOrDefault(),
                                        authCode.GetValueOrDefault());
                        // Pending means the latest history exported the transaction to this
                        // authority and it is not canceled. Everything else, including a result of
                        // 0 when there is no history, counts as finished.
                        if (transPendingAuthCode == authCode.GetValueOrDefault() && trans.TransactionStatusCode != TransactionStatus.Canceled)
                        {
                            pendingTransactionCount++;
                        }
                        else
                        {
                            finishedTransactionCount++;
                        }
                    }
                }
                // Collects the distinct codes of transactions for which this authority has image
                // rows whose send date falls inside the range. Only the date part of the send time
                // is compared.
                var transIdz = _unitOfWork.TransactionAuthorityImageRepo.GetAllQueryable()
                    .Where(p => (dtFromDate == null || p.SendImageDate.Value.Date >= dtFromDate))
                    .Where(p => (dtToDate == null || p.SendImageDate.Value.Date <= dtToDate))
                     .Where(p => p.AuthorityCode == authCode).Select(p => p.TransactionCode).Distinct().ToList();

                // Of those transaction codes, counts the Performed or PostPoned transactions at
                // the searched locations. The count is added to the running image total.
                TransactionImageCount += _unitOfWork.TransactionRepo.GetAllQueryable()
                .Where(p => srchUserLocations.Contains(p.LocationCode))
                .Where(p => transIdz.Contains(p.TransactionCode))
                .Where(p => p.TransactionStatusCode == TransactionStatus.Performed || p.TransactionStatusCode == TransactionStatus.PostPoned).Count();
            }

            // The three totals form the denominator. For example, 2 pending, 5 finished and 3
            // image give shares of 0.2, 0.5 and 0.3.
            transactionCount = pendingTransactionCount + finishedTransactionCount + TransactionImageCount;

            // All three slices are always added, even with zero counts. The transactionCount > 0
            // guard keeps each value at 0 instead of dividing by zero.
            transactionStatisticsResult.Add(new TransactionStatistic()
            {
                count = pendingTransactionCount,
                value = transactionCount > 0 ? Math.Round((double)pendingTransactionCount / transactionCount, 2) : 0,
                color = "#9D0000",
                category = AdminCommRes.MsgPendingTransactions,
                FieldCode = 1

            });

            transactionStatisticsResult.Add(new TransactionStatistic()
            {
                count = finishedTransactionCount,
                value = transactionCount > 0 ? Math.Round((double)finishedTransactionCount / transactionCount, 2) : 0,
                color = "#0000C4",
                category = AdminCommRes.MsgCompletedTransactions,
                FieldCode = 2

            });
            transactionStatisticsResult.Add(new TransactionStatistic()
            {
                count = TransactionImageCount,
                value = transactionCount > 0 ? Math.Round((double)TransactionImageCount / transactionCount, 2) : 0,
                color = "#5cb85c",
                category = AdminCommRes.MsgImageTransaction,
                FieldCode = 3

            });
            return transactionStatisticsResult;
        }

        /// <summary>
        /// Returns the export authority of the transaction's latest history entry by ChangeDate.
        /// This is the only rule the statistics loops use to decide whether a transaction is still
        /// pending on an authority.
        /// </summary>
        public int PendingAuthorityCode(int transactionCode, int authCode)
        {
            AcTransactionHistory lastHistory = _unitOfWork.TransactionHistoryRepo.GetAllQueryable().Where(p => p.TransactionCode == transactionCode)
                                               .OrderByDescending(p => p.ChangeDate).FirstOrDefault();

            if (lastHistory != null)
            {
                if (lastHistory.AuthorityExportCode != null)
                {
                    return lastHistory.AuthorityExportCode.GetValueOrDefault();
                }
            }
            // There is no history entry, or the latest one has no export code. The value 0 never
            // matches a real authority, so the caller treats the transaction as finished.
            return 0;
        }

        /// <summary>
        /// Shared query behind the per-authority statistics. It drops pending transactions and
        /// keeps those at the searched locations, within the optional date bounds and, when a code
        /// is given, involving that authority. Each result carries only its reply-required
        /// authority codes.
        /// </summary>
        private List<TransactionDetailDto> GetTransactionsStatistics(int? authorityCode, DateTime? dtFromDate,
                                                                     DateTime? dtToDate, List<int> srchUserLocations)
        {
            int srchAuthorityCode = authorityCode.GetValueOrDefault();
            // A null date skips its bound, and dates are compared without time, so the end date
            // includes the whole day. The authority filter checks all transaction authorities,
            // while the projection keeps only those with NeedReply set.
            return _unitOfWork.TransactionRepo.GetAllQueryable()
                          .Where(p => p.TransactionStatusCode != TransactionStatus.Pending)
                          .Where(p => dtFromDate == null || p.TransactionDate.Date >= dtFromDate)
                          .Where(p => dtToDate == null || p.TransactionDate.Date <= dtToDate)
                          .Where(p => authorityCode == null || p.TransactionAuthorities.Select(s => s.AuthorityCode).Contains(srchAuthorityCode))
                          .Where(p => srchUserLocations.Contains(p.LocationCode))
                          .AsQueryable()
                          .Select(p => new TransactionDetailDto()
                          {
                              TransactionStatusCode = p.TransactionStatusCode,
                              TransactionCode = p.TransactionCode,
                              TransactionDate = p.TransactionDate,
                              IsExternal = p.IsExternal,
                              TransactionAuthorities = p.TransactionAuthorities.Where(x => x.NeedReply)
                                          .Select(x => new TransactionAuthorityDto()
                                          {
                                              AuthorityCode = x.AuthorityCode
                                          }).ToList()
                          }).ToList();
        }

        private List<AuthorityDto> GetAuthoritiesUserLocations(List<int> srchUserLocations)
        {
            // Creates a new AuthorityAppService on each call, sharing this service's unit of work
            // and mapper, and returns its authority list for the given locations.
            return new BasicData.AuthorityAppService(_unitOfWork, _mapper).GetAuthoritiesUserLocations(srchUserLocations);
        }

        ///GetTransactionAuthoritiesPercentageDashboard
        public List<TransactionStatistic> GetTransactionsAuthoritiesPercentageDashboard(TransactionAuthoritiesPercentageSearch search)
        {
            List<TransactionStatistic> transactionStatisticsResult = new List<TransactionStatistic>();
            // Keeps only the authorities at the searched locations whose codes are also listed in
            // search.SrchAuthorityCodes.
            List<AuthorityDto> authoritiesUserLocations = GetAuthoritiesUserLocations(search.SrchUserLocations).Where(p => search.SrchAuthorityCodes.Contains(p.AuthorityCode)).ToList();

            // A single Random serves the whole loop, so slice colours are random and change on
            // every call.
            Random random = new Random();
            foreach (var authority in authoritiesUserLocations)
            {
                int authCode = authority.AuthorityCode.GetValueOrDefault();
                int transactionCount = 0;

                // Reruns the transaction query for each authority. It then counts that authority's
                // reply-required rows across the returned transactions, which is one per
                // transaction unless a transaction lists the authority more than once.
                transactionCount = GetTransactionsStatistics(authCode, search.DtFromDate, search.DtToDate, search.SrchUserLocations).SelectMany(x => x.TransactionAuthorities)
                                                                    .Count(s => s.AuthorityCode == authCode);
                // Authorities with no matching rows get no slice. No share value is set on these
                // slices, only count, colour, label and field code.
                if (transactionCount > 0)
                {
                    // The field code carries the authority code, so a chart click can be traced
                    // back to the authority.
                    transactionStatisticsResult.Add(new TransactionStatistic()
                    {
                        count = transactionCount,
                        color = String.Format("#{0:X6}", random.Next(0x1000000)),
                        category = AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name,
                        FieldCode = authCode
                    });
                }
            }
            return transactionStatisticsResult;
        }

        /// <summary>
        /// Builds one report row per authority with total, pending, finished and image counts. The
        /// pending and finished split uses the same latest-history rule as
        /// GetTransactionAuthoritiesStatistics, but the counts are kept per authority instead of
        /// summed.
        /// </summary>
        public List<TransactionAuthoritiesReportDto> GetTransactionAuthoritiesAllStatistics(TransactionAuthoritiesStatisticsSearch search)
        {
            // The transaction list is loaded once before the loop. Each authority then filters it
            // in memory instead of querying again.
            List<TransactionDetailDto> transactions = GetTransactionsStatistics(search.AuthorityCode, search.DtFromDate, search.DtToDate, search.SrchUserLocations);

            List<TransactionAuthoritiesReportDto> transactionStatisticsResult = new List<TransactionAuthoritiesReportDto>();
            List<AuthorityDto> authoritiesUserLocations = GetAuthoritiesUserLocations(search.SrchUserLocations);
            // Same narrowing as in GetTransactionAuthoritiesStatistics: a null AuthorityCode gives
            // false here, so every authority is kept.
            if (search.AuthorityCode > 0)
            {
                authoritiesUserLocations = authoritiesUserLocations.Where(p => p.AuthorityCode == search.AuthorityCode).ToList();
            }

            int pendingTransactionCount = 0, finishedTransactionCount = 0, TransactionImageCount = 0, transactionCount = 0;
            foreach (var authority in authoritiesUserLocations)
            {
                // Unlike GetTransactionAuthoritiesStatistics, the counters are reset for each
                // authority, so every row describes one authority only.
                pendingTransactionCount = 0;
                finishedTransactionCount = 0;
                transactionCount = 0;
                int authCode = (int)authority.AuthorityCode;
                // Picks the transactions in which this authority must reply. Each one adds 1 to
                // the total and to either pending or finished.
                var transactionsIdzList = transactions.Where(x => x.TransactionAuthorities.Select(s => s.AuthorityCode).Contains(authCode)).ToList();
                foreach (var trans in transactionsIdzList)
                {
                    transactionCount++;
                    // One history query per transaction in the list. A transaction is pending when
                    // its latest export points to this authority and it is not canceled.
                    var transPendingAuthCode = PendingAuthorityCode((int)trans.TransactionCode,
                                    authCode);
                    if (transPendingAuthCode == authCode && trans.TransactionStatusCode != TransactionStatus.Canceled)
                    {
                        pendingTransactionCount++;
                    }
                    else
                    {
                        finishedTransactionCount++;
                    }
                }
                // Distinct codes of transactions that this authority sent images for within the
                // optional date range.
                var transIdz = _unitOfWork.TransactionAuthorityImageRepo.GetAllQueryable()
                    .Where(p => (search.DtFromDate == null || p.SendImageDate.Value.Date >= search.DtFromDate))
                    .Where(p => (search.DtToDate == null || p.SendImageDate.Value.Date <= search.DtToDate))
                     .Where(p => p.AuthorityCode == authority.AuthorityCode).Select(p => p.TransactionCode).Distinct().ToList();

                // Assigned, not added, so the image count belongs to this authority alone.
                TransactionImageCount = _unitOfWork.TransactionRepo.GetAllQueryable()
                .Where(p => search.SrchUserLocations.Contains(p.LocationCode))
                .Where(p => transIdz.Contains(p.TransactionCode))
                .Where(p => p.TransactionStatusCode == TransactionStatus.Performed || p.TransactionStatusCode == TransactionStatus.PostPoned).Count();

                // The total is matched transactions plus image transactions. For example, 4
                // pending, 6 finished and 2 image give a total of 12.
                transactionCount += TransactionImageCount;
                // Authorities with a total of 0 are left out of the report.
                if (transactionCount > 0)
                {
                    transactionStatisticsResult.Add(new TransactionAuthoritiesReportDto()
                    {
                        TransactionsCount = transactionCount,
                        TransactionsPendingCount = pendingTransactionCount,
                        TransactionsFinishedCount = finishedTransactionCount,
                        TransactionImageCount = TransactionImageCount,
                        AuthorityName = AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name
                    });
                }
            }
            return transactionStatisticsResult;
        }

        //GetTransactionAuthStatisticsPerMonth
        public List<ChartDto> GetTransactionAuthStatisticsPerMonth(int year, List<int> srchUserLocations)
        {
            // The year's range ends on 31 December, and the shared query compares dates only, so
            // transactions on the last day are included.
            DateTime fromDate = new DateTime(year, 1, 1);
            DateTime toDate = new DateTime(year, 12, 31);

            List<TransactionDetailDto> transactions = GetTransactionsStatistics(null, fromDate, toDate, srchUserLocations);
            List<ChartDto> transactionAuthLineResult = new List<ChartDto>();
            Random random = new Random();
            // Produces exactly twelve chart points, one for each month of the year, including
            // months with a count of 0.
            for (int month = 1; month <= 12; month++)
            {
                DateTime dtMonthFromDate = new DateTime(year, month, 1);
                // Each month is a half-open range from its first day up to the first day of the
                // next month. December's end is therefore 1 January of the following year, so no
                // time of day is lost.
                DateTime dtMonthToDate = month == 12 ? new DateTime(year + 1, 1, 1) : new DateTime(year, month + 1, 1);

                // Counts the already loaded list in memory, so there is a single database query
                // for the whole year.
                int transCount = transactions.Count(p => p.TransactionDate >= dtMonthFromDate && p.TransactionDate < dtMonthToDate);
                // The month label comes from the resource strings, and each point gets its own
                // random colour on every call.
                ChartDto item = new ChartDto()
                {
                    category = GetMonthName(month),
                    count = transCount,
                    color = String.Format("#{0:X6}", random.Next(0x1000000))
                };
                transactionAuthLineResult.Add(item);
            }
            return transactionAuthLineResult;
        }

        /// <summary>
        /// Builds enquiry statistics for one authority. The search holds that authority alone and
        /// is marked as AC when the authority is of the AC kind. The CEO user code and the first
        /// user of the authority are then passed to GetTransEnquiryForReply.
        /// </summary>
        public List<TransactionStatistic> GetTransactionsEnquiryStatistics(int? srcAuthorityCode, byte? currentUserLocationCode)
        {
            TransactionSearch transactionSearch = new TransactionSearch();
            // The CEO user code comes from the enquiry reply repository. GetTransEnquiryForReply
            // passes it on to the search method.
            int CeoUserCode = _unitOfWork.TransEnquiryReplyRepo.GetCeoUserCode();
            transactionSearch.MyAuthoritiesIdz = new List<int?>() { srcAuthorityCode };
            transactionSearch.IsAcAuthority = _unitOfWork.AuthorityRepo.GetAuthorityKind(srcAuthorityCode.GetValueOrDefault()) == AuthorityKind.Ac_Authority;
            transactionSearch.LocationCode = currentUserLocationCode;
            // authorityUsers[0] is read without a count check. An authority with no users makes
            // the index throw before any statistics are built.
            List<SecurityUserDto> authorityUsers = GetAuthorityUsers(srcAuthorityCode.GetValueOrDefault());
            return GetTransEnquiryForReply(transactionSearch, CeoUserCode, authorityUsers[0].SecurityUserCode);
        }

        /// <summary>
        /// Returns up to three enquiry slices: pending on the user, closed and open. The search
        /// object is changed during the call, and every share uses the same denominator.
        /// </summary>
        public List<TransactionStatistic> GetTransEnquiryForReply(TransactionSearch search, int CeoUserCode, int? userCode)
        {
            List<TransactionStatistic> transEnquiriesResult = new List<TransactionStatistic>();
            // The full list is loaded before the pending flag is set. The order matters: setting
            // the flag first would turn both queries into the pending query.
            var transIdzList = GetTransEnquiryForReplySearch(search, CeoUserCode, userCode).ToList();

            // This sets the flag on the caller's search object, and it stays set after the method
            // returns.
            search.SrchIsHavePending = true;
            // The pending query adds the SrchIsHavePending filter to the same filters, so its rows
            // are a subset of the full list. Here they are only counted in the database.
            var pendingTransIdzList = GetTransEnquiryForReplySearch(search, CeoUserCode, userCode).Count();
            if (pendingTransIdzList > 0)
            {
                // The denominator is the full count plus the pending count. For example, 6
                // enquiries with 2 pending give 2 / 8 = 0.25.
                transEnquiriesResult.Add(new TransactionStatistic()
                {
                    count = pendingTransIdzList,
                    value = Math.Round((double)pendingTransIdzList / (transIdzList.Count + pendingTransIdzList), 2),
                    color = "#9D0000",
                    category = AppConfiguration.IsArabicLanguage ? "الإستفسارات المعلقة عندي" : "Enquiry Pending from me",
                    FieldCode = 1
                });
            }

            // Closed and open are counted in memory from the full list and split it completely, so
            // closed plus open equals the full count. A zero count adds no slice.
            int closedEnquiryCount = transIdzList.Count(x => x.Status == Convert.ToInt32(AcTransEnquiryStatus.Closed));
            if (closedEnquiryCount > 0)
            {
                transEnquiriesResult.Add(new TransactionStatistic()
                {
                    count = closedEnquiryCount,
                    value = Math.Round((double)closedEnquiryCount / (transIdzList.Count + pendingTransIdzList), 2),
                    color = "#0000C4",
                    category = AppConfiguration.IsArabicLanguage ? "الإستفسارات المغلقة" : "Closed Enquiry",
                    FieldCode = 2
                });
            }

            // Open here means any status other than Closed, which includes New, UnderReply and
            // PendingByEnquirer.
            int openEnquiryCount = transIdzList.Count(x => x.Status != Convert.ToInt32(AcTransEnquiryStatus.Closed));
            if (openEnquiryCount > 0)
            {
                transEnquiriesResult.Add(new TransactionStatistic()
                {
                    count = openEnquiryCount,
                    value = Math.Round((double)openEnquiryCount / (transIdzList.Count + pendingTransIdzList), 2),
                    color = "#5cb85c",
                    category = AppConfiguration.IsArabicLanguage ? "الإستفسارات المفتوحة" : "Open Enquiry",
                    FieldCode = 3
                });
            }
            return transEnquiriesResult;
        }

        /// <summary>
        /// Returns a deferred enquiry query without running it, so callers decide whether to count
        /// it or load it. Its filters combine optional search fields, an access rule for the user
        /// and authority, a status filter and an optional pending-on-me rule.
        /// </summary>
        public IQueryable<AcTransactionEnquiry> GetTransEnquiryForReplySearch(TransactionSearch search, int CeoUserCode, int? userCode)
        {
            // The AC authority at the search location is looked up first. The pending rule checks
            // it for PendingByEnquirer and Closed enquiries.
            AC_Authority currAuthAc = _unitOfWork.AuthorityRepo.GetAllQueryable()
                                                        .FirstOrDefault(x => x.AuthorityKind == AuthorityKind.Ac_Authority && x.LocationCode == search.LocationCode);
            // Each optional filter is skipped when its search value is null or empty. Access is
            // granted when the user created the enquiry, replied to it, belongs to its authority,
            // or the search is marked AC. WhereIf adds a filter only when its condition is true.
            // Under the pending flag, in-progress enquiries depend on the last reply's user, New
            // ones on the enquiry's authority, PendingByEnquirer and Closed ones on the location's
            // AC authority, and any other status matches only when it is UnderReply.
            return _unitOfWork.TransEnquiryRepo.GetAllQueryable()
                                                             .Include(p => p.TransactionNavigation)
                                                             .Include(p => p.TransactionEnquiryReplies)
                                                             .Where(p => search.SrchTransactionSerial == null || p.TransactionNavigation.TransactionSerial == search.SrchTransactionSerial)
                                                             .Where(p => string.IsNullOrEmpty(search.SrchSubject) || p.TransactionNavigation.Subject.Contains(search.SrchSubject))
                                                             .Where(p => search.SrchTransactionDate == null || p.TransactionNavigation.TransactionDate.Date >= search.SrchTransactionDate)
                                                             .Where(p => search.SrchToTransactionDate == null || p.TransactionNavigation.TransactionDate.Date <= search.SrchToTransactionDate)
                                                             .Where(p => search.SrchCreationDate == null || p.CreationDate.Date == search.SrchCreationDate)
                                                             .Where(p => (search.SrchPriorityDegreeCode == null || p.TransactionNavigation.PriorityDegreeCode == search.SrchPriorityDegreeCode))
                                                             .Where(p => (search.SrchTransactionStatusCode == null ||
                                                                       p.TransactionNavigation.TransactionStatusCode == search.SrchTransactionStatusCode))
                                                             .Where(p => p.CreatedBy == userCode ||
                                                                                      p.TransactionEnquiryReplies.Any(x => x.UserCode == userCode) ||
                                                                                      search.MyAuthoritiesIdz.Contains(p.AuthorityCode) || search.IsAcAuthority)
                                                            .WhereIf(search.SrchSecurityUserCode.HasValue, p => p.AuthorityUserCode == search.SrchSecurityUserCode)
                                                            .WhereIf(search.SrchTransactionEnquiryStatusCode == (int)TransEnquirySearchStatus.Open,
                                                                             p => p.Status == (int)AcTransEnquiryStatus.InProgress
                                                                             || p.Status == (int)AcTransEnquiryStatus.NotDone
                                                                            || p.Status == (int)AcTransEnquiryStatus.InProgressWithCeo)
                                                              .WhereIf(search.SrchTransactionEnquiryStatusCode == (int)TransEnquirySearchStatus.New,
                                                                        p => p.Status == (int)AcTransEnquiryStatus.New)
                                                              .WhereIf(search.SrchTransactionEnquiryStatusCode == (int)TransEnquirySearchStatus.UnderReply,
                                                                        p => p.Status == (int)AcTransEnquiryStatus.UnderReply)
                                                              .WhereIf(search.SrchTransactionEnquiryStatusCode == (int)TransEnquirySearchStatus.PendingByEnquirer,
                                                                        p => p.Status == (int)AcTransEnquiryStatus.PendingByEnquirer)
                                                              .WhereIf(search.SrchTransactionEnquiryStatusCode == (int)TransEnquirySearchStatus.Closed,
                                                                        p => p.Status == (int)AcTransEnquiryStatus.Closed)
                                                              .WhereIf(search.SrchIsHavePending, p => (p.Status == (int)AcTransEnquiryStatus.InProgress
                                                                        || p.Status == (int)AcTransEnquiryStatus.NotDone
                                                                        || p.Status == (int)AcTransEnquiryStatus.InProgressWithCeo)
                                                                        ? p.TransactionEnquiryReplies.Where(x => x.TransactionEnquiryId == p.TransactionEnquiryId)
                                                                                                    .OrderByDescending(x => x.TransEnquiryReplyId).Select(x => x.UserCode).FirstOrDefault() == userCode :
                                                                        p.Status == (int)AcTransEnquiryStatus.New ? search.MyAuthoritiesIdz.Contains(p.AuthorityCode) :
                                                                        p.Status == (int)AcTransEnquiryStatus.PendingByEnquirer || p.Status == (int)AcTransEnquiryStatus.Closed ? search.MyAuthoritiesIdz.Contains(currAuthAc.AuthorityCode) :
                                                                        p.Status == (int)AcTransEnquiryStatus.UnderReply);
        }

        /// <summary>
        /// Maps a month number from 1 to 12 to its resource name for the chart labels.
        /// </summary>
        private static string GetMonthName(int monthNumber)
        {
            switch (monthNumber)
            {
                case 1:
                    return AdminCommRes.January;
                case 2:
                    return AdminCommRes.February;
                case 3:
                    return AdminCommRes.March;
                case 4:
                    return AdminCommRes.April;
                case 5:
                    return AdminCommRes.May;
                case 6:
                    return AdminCommRes.June;
                case 7:
                    return AdminCommRes.July;
                case 8:
                    return AdminCommRes.August;
                case 9:
                    return AdminCommRes.September;
                case 10:
                    return AdminCommRes.October;
                case 11:
                    return AdminCommRes.November;
                // Any number outside 1 to 11, including 0 or 13, returns December.
                default:
                    return AdminCommRes.December;
            }
        }
    }
}
