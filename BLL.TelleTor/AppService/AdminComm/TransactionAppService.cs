/*
 * Serves queries and updates on transactions through the unit of work's repositories, projecting
 * results to DTOs whose names are Arabic or English by the app configuration.
 * GetIncomingTransactionsQueryable is the central path: it picks a base set by the caller's
 * authority kind, applies search fields and location and year rules in SQL, and projects to
 * TransactionGridDto. It can then narrow the result by received flag, pending authority and
 * exceeded reminder duration. The duration filter runs in memory, loading reduced detail with
 * GetTransactionNotificationMinDetail and judging each row with GetTransactionReminderSettings,
 * CheckTransactionRemainingTime and GetLastChangeDateOfTransactionAuthority. The close, revoke and
 * location methods stage entity changes and history rows on repositories, and no method here calls
 * a save on the unit of work.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Helper;
using DALTATO.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class TransactionAppService : AcCommonFunctions, ITransactionAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;

        private readonly IMapper _mapper;

        public LogData? LogData { get; set; }
        public SendMailData? SendMailData { get; set; }

        /// <summary>
        /// Both dependencies are also handed to AcCommonFunctions, so this class and its base work
        /// through the same unit of work and mapper.
        /// </summary>
        public TransactionAppService(IUnitOfWork unitOfWork, IMapper mapper)
            : base(unitOfWork, mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Loads the entity through TransactionRepo.GetById and maps it with the AutoMapper
        /// configuration. What comes back for an id with no row depends on that repository method
        /// and on how the mapper treats a null source.
        /// </summary>
        public TransactionGetByIdDto GetById(int id)
        {
            var model = _unitOfWork.TransactionRepo.GetById(id);
            return _mapper.Map<TransactionGetByIdDto>(model);
        }
        /// <summary>
        /// Replaces the caller's query through the ref parameter. A value of 1 keeps rows whose
        /// IsReceived is true. Any other value, 0 included, keeps rows where it is false or null.
        /// GetIncomingTransactionsQueryable calls this only when the search value is non-null.
        /// </summary>
        protected void ApplyIsReceivedFilter(int? srchIsReceived, ref IQueryable<TransactionGridDto> lstTransactionsModel)
        {
            lstTransactionsModel = srchIsReceived == 1 ?
                lstTransactionsModel.Where(p => p.IsReceived == true) :
                lstTransactionsModel.Where(p => p.IsReceived != true);
        }
        /// <summary>
        /// Decides in memory which rows have passed their reminder point at the given date, then
        /// narrows the query through the ref parameter to the collected codes. A value of 1 keeps
        /// exceeded rows, and any other non-null value keeps the rest; null leaves the query
        /// untouched. Rows with status New or ClosedAndArchived are never loaded by
        /// GetTransactionNotificationMinDetail, so they drop out under either value.
        /// </summary>
        protected void ApplyIsExceededDurationFilter(int? srchIsExceededDuration, ref IQueryable<TransactionGridDto> lstTransactionsModel, DateTime date)
        {
            if (srchIsExceededDuration != null)
            {
                // Convert.ToBoolean treats a missing (null) setting as false and throws
                // FormatException on text other than true or false. When true, a pending
                // transaction is judged once from a single change date; when false, each authority
                // that needs a reply is judged from its own history date.
                bool CalcByAllAuth = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(ConfigParametersKeys.ACPendingOnOneAuthority.ToString()));
                // Executes the grid query here to get its codes. If that query is empty, the empty
                // code list makes the loader read every non-New, non-archived transaction, though
                // the final filter still returns no rows.
                List<TransactionNotificationMinDetailDto> lstTransactionNotificationMinDetail = GetTransactionNotificationMinDetail(lstTransactionsModel.Select(p => p.TransactionCode).ToList());
                DateTime reminderDate = date;
                List<int?> lstTransactionsIdz = new();
                foreach (var transaction in lstTransactionNotificationMinDetail)
                {
                    // First() throws InvalidOperationException for a transaction with no history
                    // rows, so every loaded transaction must have at least one.
                    DateTime dtChangeDate = transaction.TransactionHistories.OrderByDescending((x => x.ChangeDate)).First().ChangeDate;

                    // Converts the priority degree's reminder settings to minutes. Only the first
                    // output is passed on below.
                    GetTransactionReminderSettings(transaction.PriorityDegree, out double reminderDurationMinute, out double reminderDurationRepeatMinute);
                    bool isExceededDuration = false;
                    if (transaction.TransactionStatusCode == TransactionStatus.PendingOnAuthority)
                    {
                        // TransactionAuthorities holds only authorities with NeedReply, so a
                        // pending transaction with none of them keeps isExceededDuration false and
                        // counts as not exceeded.
                        if (transaction.TransactionAuthorities.Any())
                        {
                            if (CalcByAllAuth)
                            {
                                // With this setting the date comes from the history row with the
                                // highest TransactionHistoryCode rather than the latest
                                // ChangeDate. The two differ when codes and dates do not rise
                                // together.
                                if (transaction.PriorityDegree.CalculationOfReminderDuration == 1)
                                {
                                    dtChangeDate = transaction.TransactionHistories.OrderByDescending(p => p.TransactionHistoryCode).FirstOrDefault()!.ChangeDate;
                                }
                                isExceededDuration = CheckTransactionRemainingTime(transaction, dtChangeDate, reminderDate, reminderDurationMinute);
                            }
                            else
                            {
                                // One authority past its reminder point is enough to mark the
                                // whole transaction exceeded, so the loop stops at the first true
                                // result.
                                foreach (var transactionAuthority in transaction.TransactionAuthorities)
                                {
                                    // An authority with no matching history row of its own is
                                    // judged on the item's date.
                                    DateTime dtAuthorityChangeDate = GetLastChangeDateOfTransactionAuthority(transaction, transactionAuthority.AuthorityCode, dtChangeDate);
                                    isExceededDuration = CheckTransactionRemainingTime(transaction, dtAuthorityChangeDate, reminderDate, reminderDurationMinute);
                                    if (isExceededDuration)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Statuses other than PendingOnAuthority are judged from the latest change
                        // date over all history rows.
                        isExceededDuration = CheckTransactionRemainingTime(transaction, dtChangeDate, reminderDate, reminderDurationMinute);
                    }
                    // Value 1 collects exceeded codes. Any other non-null value collects the rest,
                    // so each loaded transaction lands in exactly one of the two groups.
                    if (srchIsExceededDuration == 1)
                    {
                        if (isExceededDuration)
                        {
                            lstTransactionsIdz.Add(transaction.TransactionCode);
                        }
                    }
                    else if (!isExceededDuration)
                    {
                        lstTransactionsIdz.Add(transaction.TransactionCode);
                    }
                }
                // The code list is sent to the database as parameter values when the query is next
                // run.
                lstTransactionsModel = lstTransactionsModel.Where(p => lstTransactionsIdz.Contains(p.TransactionCode)).AsQueryable();
            }
        }
        /// <summary>
        /// A null or empty code list means no restriction by code, so every transaction passes to
        /// the status filter. New and ClosedAndArchived transactions are always excluded. Only
        /// authorities with NeedReply are projected. The result is materialized, so later checks
        /// work on in-memory histories, replies and priority settings.
        /// </summary>
        public List<TransactionNotificationMinDetailDto> GetTransactionNotificationMinDetail(List<int?> lstTransactionCodes)
        {
            IQueryable<AcTransaction> lstTransactionQry;
            if (lstTransactionCodes != null && lstTransactionCodes.Any())
            {
                lstTransactionQry = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => lstTransactionCodes.Contains(p.TransactionCode));
            }
            else
            {
                lstTransactionQry = _unitOfWork.TransactionRepo.GetAllQueryable();
            }
            return lstTransactionQry.Where(p => p.TransactionStatusCode != TransactionStatus.New && p.TransactionStatusCode != TransactionStatus.ClosedAndArchived)
            .Select(p => new TransactionNotificationMinDetailDto
            {
                TransactionCode = p.TransactionCode,
                TransactionDate = p.TransactionDate,
                TransactionStatusCode = p.TransactionStatusCode,
                LocationCode = p.LocationCode,
                TransactionHistories = p.TransactionHistories.Select(x => new TransactionHistoryDto()
                {
                    TransactionHistoryCode = x.TransactionHistoryCode,
                    ChangeDate = x.ChangeDate,
                    TransactionStatusCode = x.TransactionStatusCode,
                    TransactionReplyCode = x.TransactionReplyCode,
                    AuthorityExportCode = x.AuthorityExportCode,
                    AuthorityReleaseCode = x.AuthorityReleaseCode,
                    TransactionCode = x.TransactionCode
                }).ToList(),
                TransactionAuthorities = p.TransactionAuthorities.Where(s => s.NeedReply).Select(x => new TransactionAuthorityDto
                {
                    AuthorityCode = x.AuthorityCode,
                }).ToList(),
                TransactionReplies = p.TransactionReplies.Select(x => new TransactionReplyDto
                {
                    AuthorityCode = x.AuthorityCode,
                    ReplyStatusCode = x.ReplyStatusCode,
                    ExportAuthorityCode = x.ExportAuthorityCode
                }).ToList(),
                PriorityDegree = new PriorityDegreeDto
                {
                    Duration = p.PriorityDegree.Duration,
                    DurationType = p.PriorityDegree.DurationType,
                    CalculationOfReminderDuration = p.PriorityDegree.CalculationOfReminderDuration,
                    ReminderDurationRepeat = p.PriorityDegree.ReminderDurationRepeat,
                    ReminderTimeDuration = p.PriorityDegree.ReminderTimeDuration,
                    ReminderTimeDurationType = p.PriorityDegree.ReminderTimeDurationType,
                    ReminderTypeRepeat = p.PriorityDegree.ReminderTypeRepeat,
                    TransactionReminderTime = p.PriorityDegree.TransactionReminderTime
                },
            }).ToList();
        }
        /// <summary>
        /// Unit code "1" means days (times 1440) and "2" means hours (times 60); any other value is
        /// taken as minutes. For example, ReminderTimeDuration 2 with type "1" gives 2880 minutes,
        /// and ReminderDurationRepeat 3 with type "2" gives 180. The multiplication is done in int
        /// before conversion to double.
        /// </summary>
        public void GetTransactionReminderSettings(PriorityDegreeDto priorityDegree, out double reminderDurationMinute, out double reminderDurationRepeatMinute)
        {
            string reminderTimeDurationType = Convert.ToString(priorityDegree.ReminderTimeDurationType)!;
            int reminderTimeDuration = Convert.ToInt32(priorityDegree.ReminderTimeDuration);
            if (reminderTimeDurationType == "1")//day
            {
                reminderTimeDuration *= 24 * 60;
            }
            else if (reminderTimeDurationType == "2")//hour
            {
                reminderTimeDuration *= 60;
            }//minute
            reminderDurationMinute = Convert.ToDouble(reminderTimeDuration);

            int reminderDurationRepeat = Convert.ToInt32(priorityDegree.ReminderDurationRepeat);
            string reminderTypeRepeat = Convert.ToString(priorityDegree.ReminderTypeRepeat)!;
            if (reminderTypeRepeat == "1")//day
            {
                reminderDurationRepeat *= 24 * 60;
            }
            else if (reminderTypeRepeat == "2")//hour
            {
                reminderDurationRepeat *= 60;
            }//minute
            reminderDurationRepeatMinute = Convert.ToDouble(reminderDurationRepeat);
        }
        /// <summary>
        /// First moves dtChangeDate to the due point given by the priority degree's Duration and
        /// DurationType. Then TransactionReminderTime picks the test. "1" flags when the rounded
        /// minutes left until due are at most the reminder minutes, which also holds once the due
        /// point has passed and the span is negative. "2" flags when the minutes since due reach
        /// the reminder minutes. Any other value flags only when the check date falls on the due
        /// date's calendar day.
        /// </summary>
        public bool CheckTransactionRemainingTime(TransactionNotificationMinDetailDto transaction, DateTime dtChangeDate, DateTime dtReminderDate, double reminderDurationMinute)
        {
            string transactionReminderTime = Convert.ToString(transaction.PriorityDegree.TransactionReminderTime)!;
            switch (transaction.PriorityDegree.DurationType)
            {
                case 1:// day
                    // The day case keeps only the calendar day of the change, adds the days, then
                    // takes the check time's clock and adds one minute. A check made d days before
                    // the due day therefore sees d×1440+1 minutes left. With a 1440-minute
                    // reminder, one day before gives 1441, which is not at most 1440, so the row
                    // flags only on the due day itself.
                    dtChangeDate = dtChangeDate.Date.AddDays(transaction.PriorityDegree.Duration).AddHours(dtReminderDate.Hour).AddMinutes(dtReminderDate.Minute + 1).AddSeconds(dtReminderDate.Second);//to include transactions with the same reminder time
                    break;
                case 2:// hour
                    // Example: a change at 09:00 with Duration 4 gives a due point of 13:00. With
                    // a 60-minute "before" reminder, a check at 12:10 sees 50 minutes left, which
                    // is at most 60, so the row is flagged.
                    dtChangeDate = dtChangeDate.AddHours(transaction.PriorityDegree.Duration);
                    break;
                default://minute
                    dtChangeDate = dtChangeDate.AddMinutes(transaction.PriorityDegree.Duration);
                    break;
            }

            bool isExceededDuration = false;
            // Math.Round on TotalMinutes lets a span of 59.6 minutes count as 60 before it is
            // compared.
            if (transactionReminderTime == "1")//before the priority degree
            {
                TimeSpan tSpan = dtChangeDate - dtReminderDate;
                if (Math.Round(tSpan.TotalMinutes) <= reminderDurationMinute)
                {
                    isExceededDuration = true;
                }
            }
            else if (transactionReminderTime == "2")//after the priority degree
            {
                if (Math.Round((dtReminderDate - dtChangeDate).TotalMinutes) >= reminderDurationMinute)
                {
                    isExceededDuration = true;
                }
            }
            else//on the priority degree
            {
                if (dtReminderDate.Date == dtChangeDate.Date)
                {
                    isExceededDuration = true;
                }
            }
            return isExceededDuration;
        }
        /// <summary>
        /// Returns the passed date unless a matching history row exists. When
        /// CalculationOfReminderDuration is 1, a row matches if it was exported to the authority
        /// and carries no reply code. Otherwise a row matches if the authority was its export or
        /// release authority. "Last" means last in the order the histories were returned by
        /// GetTransactionNotificationMinDetail, whose projection does not sort them.
        /// </summary>
        public DateTime GetLastChangeDateOfTransactionAuthority(TransactionNotificationMinDetailDto transaction, int transAuthorityCode, DateTime dtChangeDate)
        {
            if (Convert.ToString(transaction.PriorityDegree.CalculationOfReminderDuration) == "1")
            {
                var transHistoryAuthority = transaction.TransactionHistories.LastOrDefault(p => p.TransactionReplyCode == null && p.AuthorityExportCode == transAuthorityCode);
                if (transHistoryAuthority != null)
                    dtChangeDate = transHistoryAuthority.ChangeDate;
            }
            else
            {
                var transHistoryAuthority = transaction.TransactionHistories.LastOrDefault(p => p.AuthorityExportCode == transAuthorityCode || p.AuthorityReleaseCode == transAuthorityCode);
                if (transHistoryAuthority != null)
                    dtChangeDate = transHistoryAuthority.ChangeDate;
            }
            return dtChangeDate;
        }
        /// <summary>
        /// Rebuilds the location rows of a transaction: it stages removal of all existing rows,
        /// then stages one new row for each linked authority whose location differs from the given
        /// one. Two authorities in the same other location produce two rows with the same pair.
        /// Both the removal and the additions are only staged here.
        /// </summary>
        public void SaveTransactionLocations(int transactionCode, byte locationCode)
        {
            //Remove Transaction Locations
            var transactionLocations = _unitOfWork.Repository<AcTransactionLocation>().GetAllQueryable().Where(p => p.TransactionCode == transactionCode).ToList();
            _unitOfWork.Repository<AcTransactionLocation>().RemoveRange(transactionLocations);

            //Get Transaction Authorities
            var transactionAuthorityLst = _unitOfWork.Repository<AcTransactionAuthority>()
                .GetAllQueryable()
                .Include(p => p.AuthorityCodeNavigation)
                .Where(p => p.TransactionCode == transactionCode)
                .ToList();
            //Insert Transaction Locations
            List<AcTransactionLocation> lstTransactionLocations = new();
            // The authority list was loaded with AuthorityCodeNavigation included, so each
            // authority's LocationCode is read from that loaded navigation.
            foreach (var insertTransactionAuthority in transactionAuthorityLst)
            {
                //Save TransactionLocation of the authority if its different from the current TransactionLocation(except for the current one)
                byte authLocationCode = insertTransactionAuthority.AuthorityCodeNavigation.LocationCode;
                if (authLocationCode != locationCode)
                {
                    lstTransactionLocations.Add(new AcTransactionLocation
                    {
                        TransactionCode = transactionCode,
                        LocationCode = authLocationCode
                    });
                }
            }
            _unitOfWork.Repository<AcTransactionLocation>().AddRange(lstTransactionLocations);
        }
        /// <summary>
        /// Looks for another transaction with the same serial, year, location and external flag.
        /// The current code is left out so a record does not clash with itself when it is edited.
        /// For a new record a null code excludes no row.
        /// </summary>
        public bool IsTransactionSerialExist(byte locationCode, int? transactionCode, int? transactionSerial, byte? transactionYear, bool isExternal)
        {
            return _unitOfWork.TransactionRepo.GetAllQueryable().Any(p => p.TransactionCode != transactionCode
            && p.TransactionSerial == transactionSerial
            && p.TransactionYear == transactionYear
            && p.LocationCode == locationCode
            && p.IsExternal == isExternal);
        }
        /// <summary>
        /// Builds one detail projection in SQL. Names of the releasing authority, priority,
        /// category, status and users are chosen by IsArabicLanguage. IsTransactionHasMultiLocation
        /// is true when any extra location row exists.
        /// </summary>
        public TransactionDetailDto GetTransactionDetails(int id)
        {
            var query = _unitOfWork.TransactionRepo.GetAllQueryable()
                .Where(p => p.TransactionCode == id)
                .Select(p => new TransactionDetailDto
                {
                    TransactionCode = p.TransactionCode,
                    TransactionSerial = p.TransactionSerial,
                    TransactionYear = p.TransactionYear,
                    AuthoritySerial = p.AuthoritySerial,
                    TransactionDate = p.TransactionDate,
                    PriorityDegreeCode = p.PriorityDegreeCode,
                    BodyConfidentialityDegree = p.BodyConfidentialityDegree,
                    ConfidentialityDegree = p.ConfidentialityDegree,
                    AuthorityName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.AuthorityRelease.Arabic_Name : p.AuthorityRelease.Name,
                    Subject = p.Subject,
                    PriorityDegreeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.PriorityDegree.Arabic_Name : p.PriorityDegree.Name,
                    TransactionCategoryName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionCategoryCodeNavigation.Arabic_Name : p.TransactionCategoryCodeNavigation.Name,
                    TransactionStatusCode = p.TransactionStatusCode,
                    AuthorityCode = p.AuthorityCode,
                    Body = p.Body,
                    AuthorityContent = p.AuthorityContent,
                    TransactionTemplateCode = p.TransactionTemplateCode,
                    TransactionFiles = p.TransactionFiles.Select(x => new TransactionFileDto
                    {
                        TransactionFileCode = x.TransactionFileCode,
                        TransactionCode = x.TransactionCode,
                        FilePath = x.FilePath
                    }).ToList(),
                    TransactionDateHijri = p.TransactionDateHijri,
                    TransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionStatusCodeNavigation.Arabic_Name : p.TransactionStatusCodeNavigation.Name,
                    CreatedBy = p.CreatedBy,
                    CreationDate = p.CreationDate,
                    CreationDateHijri = p.CreationDateHijri,
                    CreatedByName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.CreatedByNavigation.Arabic_Name : p.CreatedByNavigation.Name,
                    ModifiedBy = p.ModifiedBy,
                    ModificationDate = p.ModificationDate,
                    ModificationDateHijri = p.ModificationDateHijri,
                    ModifiedByName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.ModifiedByNavigation.Arabic_Name : p.ModifiedByNavigation.Name,
                    IsExternal = p.IsExternal,
                    LocationCode = p.LocationCode,
                    EmpTransactionCode = p.EmpTransactionCode,
                    TransactionAuthorities = p.TransactionAuthorities.Select(x => new TransactionAuthorityDto
                    {
                        AuthorityCode = x.AuthorityCode,
                        NeedReply = x.NeedReply
                    }).ToList(),
                    IsTransactionHasMultiLocation = p.AC_TransactionLocation.Any()
                });

            // Single throws InvalidOperationException when no transaction has this id.
            TransactionDetailDto obDto = query.Single();

            return obDto;
        }
        /// <summary>
        /// Relations are read in both directions: codes this transaction points to, plus codes of
        /// transactions that point to it. A code present in both lists appears twice, which does
        /// not affect Contains. The grid query runs in related mode, which drops the ownership,
        /// location, year and image restrictions but still excludes Skipped and New.
        /// </summary>
        public IQueryable<TransactionGridDto> GetTransactionRelated(int transactionCode, TransactionSearch search, DateTime dateTime, int? userAuthorityCode)
        {
            var transactionRelated = _unitOfWork.Repository<AcTransactionRelated>().GetAllQueryable();
            var transactionRelCodeList = transactionRelated.Where(p => p.TransactionCode == transactionCode).Select(p => p.TransactionRelatedCode).ToList();
            transactionRelCodeList.AddRange(transactionRelated.Where(p => p.TransactionRelatedCode == transactionCode).Select(p => p.TransactionCode).ToList());
            var query = GetIncomingTransactionsQueryable(search, dateTime, true, userAuthorityCode)
                .Where(p => transactionRelCodeList.Contains(p.TransactionCode.GetValueOrDefault()));

            return query;
        }
        /// <summary>
        /// Chooses a base set by authority kind, applies search filters, projects grid rows, then
        /// applies the optional received, pending and exceeded-duration filters in that order. When
        /// isForRelated is true, the caller's authorities no longer restrict the base set, and
        /// location and year filtering is skipped. Only the exceeded-duration step executes the
        /// query before the result is returned. MyAuthoritiesIdz must not be null here.
        /// </summary>
        public IQueryable<TransactionGridDto> GetIncomingTransactionsQueryable(TransactionSearch search, DateTime dateTime, bool isForRelated, int? userAuthorityCode)
        {
            // A null SrchIsExternal converts to false, but the external filter below is skipped in
            // that case, so this value only matters when the search sets it.
            var isExternal = Convert.ToBoolean(search.SrchIsExternal);
            // The current-year rule uses the UTC clock year, not the dateTime argument.
            var year = DateTime.UtcNow.Year;
            var locationCode = search.LocationCode ?? 0;
            // With zero or one authority, the kind is looked up from that authority; an empty list
            // finds none and yields the default value of the kind's type. With more than one, the
            // caller is treated as StaffAuthority. A given userAuthorityCode overrides both.
            var authorityKind = search.MyAuthoritiesIdz.Count() <= 1
                ? _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => search.MyAuthoritiesIdz.Contains(p.AuthorityCode)).Select(p => p.AuthorityKind).FirstOrDefault()
                : AuthorityKind.StaffAuthority;
            if (userAuthorityCode.HasValue)
            {
                authorityKind = _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => p.AuthorityCode == userAuthorityCode).Select(p => p.AuthorityKind).FirstOrDefault();
            }

            List<int> transIdz;
            List<int> imageTransactionCodes = new();
            IQueryable<AcTransaction> transactions;
            // A father authority sees every transaction except New and Skipped. Outside related
            // mode, transactions whose own AuthorityCode is one of the caller's are left out.
            if (authorityKind == AuthorityKind.FatherAuthority)
            {
                transactions = _unitOfWork.TransactionRepo.GetAllQueryable()
                    .Where(p => p.TransactionStatusCode != TransactionStatus.New && p.TransactionStatusCode != TransactionStatus.Skipped)
                    .WhereIf(!isForRelated, p => !search.MyAuthoritiesIdz.Contains(p.AuthorityCode));
            }
            else if (authorityKind == AuthorityKind.StaffAuthority && search.SrchACMode == AcMode.Inquiries)
            {
                transactions = _unitOfWork.TransactionRepo.GetAllQueryable()
                    .Where(p => p.TransactionStatusCode != TransactionStatus.New)
                    .WhereIf(!isForRelated, p => !search.MyAuthoritiesIdz.Contains(p.AuthorityCode));
            }
            else
            {
                // All other callers see transactions where one of their authorities is a linked
                // authority or an image authority, in status Export, ClosedAndArchived or
                // ClosedAndFiled. Both code lists are loaded into memory first. In related mode
                // neither list is filtered by authority.
                transIdz = _unitOfWork.Repository<AcTransactionAuthority>()
                    .GetAllQueryable()
                    .WhereIf(!isForRelated, p => search.MyAuthoritiesIdz.Contains(p.AuthorityCode))
                    .Select(p => p.TransactionCode).Distinct().ToList();
                imageTransactionCodes = _unitOfWork.Repository<TransactionAuthorityImage>()
                    .GetAllQueryable()
                    .WhereIf(!isForRelated, p => search.MyAuthoritiesIdz.Contains(p.AuthorityCode))
                    .Select(p => p.TransactionCode).Distinct().ToList();

                // The combined list may repeat a code that is both a linked and an image
                // authority, which does not change Contains. imageTransactionCodes stays empty in
                // the two branches above, so IsImageTransaction then yields no rows and
                // ImageTransaction is false.
                transIdz.AddRange(imageTransactionCodes);

                transactions = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => transIdz.Contains(p.TransactionCode)
                && (p.TransactionStatusCode == TransactionStatus.Export
                    || p.TransactionStatusCode == TransactionStatus.ClosedAndArchived || p.TransactionStatusCode == TransactionStatus.ClosedAndFiled));
            }



            // searchInParam is the same object as search, so its values are read when the query
            // executes. Each search field left null or empty skips its filter. The date bounds
            // compare only the date part and include both ends. Outside related mode, a
            // transaction from an earlier year is kept only if it is not ClosedAndArchived.
            // Related mode instead excludes Skipped and New.
            TransactionSearch searchInParam = search;
            // In the projection, Subject is cut to 100 characters plus " ..." and the status name
            // gets a localized suffix when any reply has ResponseModified. IsReceived takes the
            // flag of the latest history row exported to one of the caller's authorities, and is
            // true when none exists. CanRevokeTransaction holds for a father authority in
            // Trackning mode, or when the newest reply by CreationDate came from userAuthorityCode
            // and CanExportTransaction is set.
            var query = transactions.WhereIf(!isForRelated, p => p.AC_TransactionLocation.Any(s => s.LocationCode == locationCode) || p.LocationCode == locationCode)
                .Include(p => p.TransactionEnquiries)
                .Where(p => searchInParam.SrchTransactionSerial == null || p.TransactionSerial == searchInParam.SrchTransactionSerial)
                .Where(p => string.IsNullOrEmpty(searchInParam.SrchSubject) || p.Subject.Contains(searchInParam.SrchSubject))
                .Where(p => searchInParam.SrchTransactionDate == null || p.TransactionDate.Date >= searchInParam.SrchTransactionDate)
                .Where(p => searchInParam.SrchToTransactionDate == null || p.TransactionDate.Date <= searchInParam.SrchToTransactionDate)
                .Where(p => searchInParam.SrchPriorityDegreeCode == null || p.PriorityDegreeCode == searchInParam.SrchPriorityDegreeCode)
                .Where(p => searchInParam.SrchTransactionStatusCode == null || p.TransactionStatusCode == searchInParam.SrchTransactionStatusCode)
                .Where(p => searchInParam.SrchIsExternal == null || p.IsExternal == isExternal)
                .Where(p => searchInParam.SrchAuthorityCode == null || p.AuthorityCode == searchInParam.SrchAuthorityCode)
                .Where(p => searchInParam.SrchTransactionCategoryCode == null || p.TransactionCategoryCode == searchInParam.SrchTransactionCategoryCode)
                .OrderBy(p => p.TransactionSerial)
                .ThenByDescending(p => p.TransactionDate)
                .WhereIf(!isForRelated, p => p.TransactionDate.Year == year || (p.TransactionDate.Year != year && p.TransactionStatusCode != TransactionStatus.ClosedAndArchived))
                .WhereIf(isForRelated, p => p.TransactionStatusCode != TransactionStatus.Skipped)
                .WhereIf(isForRelated, p => p.TransactionStatusCode != TransactionStatus.New)
                .WhereIf(search.IsImageTransaction, p => imageTransactionCodes.Contains(p.TransactionCode))
                .Select(p => new TransactionGridDto
                {
                    TransactionCode = p.TransactionCode,
                    TransactionSerial = p.TransactionSerial,
                    TransactionYear = p.TransactionYear,
                    AuthoritySerial = p.AuthoritySerial,
                    TransactionDate = p.TransactionDate,
                    AuthorityName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.AuthorityRelease.Arabic_Name : p.AuthorityRelease.Name,
                    TransactionCategoryName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionCategoryCodeNavigation.Arabic_Name : p.TransactionCategoryCodeNavigation.Name,
                    Subject = p.Subject.Length > 100 ? p.Subject.Substring(0, 100) + " ..." : p.Subject,
                    PriorityDegreeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.PriorityDegree.Arabic_Name : p.PriorityDegree.Name,
                    TransactionStatusCode = p.TransactionStatusCode,
                    TransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionStatusCodeNavigation.Arabic_Name + (p.TransactionReplies.OrderByDescending(o => o.TransactionReplyCode)
                                .Any(f => f.TransactionCode == p.TransactionCode && f.ReplyStatusCode == AcReplyStatus_e.ResponseModified)
                        == true ? " -  مطلوب تعديل الرد" : string.Empty)
                : p.TransactionStatusCodeNavigation.Name + (p.TransactionReplies.OrderByDescending(o => o.TransactionReplyCode).Any(f => f.TransactionCode == p.TransactionCode && f.ReplyStatusCode == AcReplyStatus_e.ResponseModified) == true
                    ? " - Updating Reply  Requested " : string.Empty),
                    StatusColor = p.TransactionStatusCodeNavigation.StatusColor,
                    CreatedBy = p.CreatedBy,
                    LocationCode = p.LocationCode,
                    IsExternal = p.IsExternal,
                    PriorityDegree = new PriorityDegreeDto
                    {
                        DegreeColor = p.PriorityDegree.DegreeColor
                    },
                    IsReceived = p.TransactionHistories.Any(a => search.MyAuthoritiesIdz.Contains(a.AuthorityExportCode)) ?
                        p.TransactionHistories.Where(a => search.MyAuthoritiesIdz.Contains(a.AuthorityExportCode)).OrderByDescending(o => o.ChangeDate)
                        .Select(s => s.IsRecieved).FirstOrDefault() : true,
                    LocationInTransaction = p.LocationCode == locationCode || p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode),
                    IsTransactionHasMultiLocation = p.AC_TransactionLocation.Any(),
                    HaveReplies = p.TransactionReplies.Any(),
                    ImageTransaction = imageTransactionCodes.Contains(p.TransactionCode),
                    IsHaveOpenEnquiry = p.TransactionEnquiries.Any(x => x.AuthorityCode == userAuthorityCode && x.Status == 0),
                    UserAuthorityInTransaction = p.TransactionAuthorities.Any(x => x.AuthorityCode == userAuthorityCode)
                    || p.AuthorityCode == userAuthorityCode || authorityKind == AuthorityKind.FatherAuthority,
                    CanRevokeTransaction = (authorityKind == AuthorityKind.FatherAuthority && search.SrchACMode == AcMode.Trackning) ||
                     (p.TransactionReplies.Any() &&
                     p.TransactionReplies.OrderByDescending(o => o.CreationDate).FirstOrDefault()!.AuthorityCode == userAuthorityCode && search.CanExportTransaction)
                });

            // The following filters work on projected grid fields. The received and pending
            // filters stay in SQL, while the exceeded-duration filter, applied last, runs the
            // query once to judge the rows already narrowed.
            var gridQuery = query.AsQueryable();

            if (search.SrchIsReceived != null)
            {
                ApplyIsReceivedFilter(search.SrchIsReceived, ref gridQuery);
            }
            if (search.SrchPendingOnAuthority != null)
            {
                // The pending list comes from TransactionRepo for the chosen authority.
                // ClosedAndArchived rows are dropped even when listed.
                List<int?> lstPendingTransaction = _unitOfWork.TransactionRepo.GetPendingTransaction(search.SrchPendingOnAuthority);
                gridQuery = gridQuery.Where(p => lstPendingTransaction.Contains(p.TransactionCode)
                                                && p.TransactionStatusCode != TransactionStatus.ClosedAndArchived).AsQueryable();
            }
            if (search.SrchIsExceededDuration != null)
            {
                ApplyIsExceededDurationFilter(search.SrchIsExceededDuration, ref gridQuery, dateTime);
            }
            return gridQuery;
        }

        /// <summary>
        /// Returns the comment history of one employee transaction. A null isVisible returns every
        /// row, while true or false returns only rows with that flag. User and status names follow
        /// IsArabicLanguage.
        /// </summary>
        public List<EmpTransactionHistoryDto> GetEmpTransactionComments(int id, bool? isVisible)
        {
            return _unitOfWork.Repository<AcEmpTransactionHistory>()
                .GetAllQueryable()
                .Include(p => p.FromUserCodeNavigation)
                .Include(p => p.ToUserCodeNavigation)
                .Include(p => p.EmpTransactionStatusCodeNavigation)
                .Where(p => p.EmpTransactionCode == id)
                .Where(p => !isVisible.HasValue || p.IsVisible == isVisible)
                .Select(x => new EmpTransactionHistoryDto
                {
                    EmpTransactionHistoryCode = x.EmpTransactionHistoryCode,
                    ChangeDate = x.ChangeDate,
                    Comment = x.Comment,
                    FromUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.FromUserCodeNavigation.Arabic_Name : x.FromUserCodeNavigation.Name,
                    ToUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.ToUserCodeNavigation.Arabic_Name : x.ToUserCodeNavigation.Name,
                    EmpTransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.EmpTransactionStatusCodeNavigation.Arabic_Name : x.EmpTransactionStatusCodeNavigation.Name,
                }).ToList();
        }
        /// <summary>
        /// Builds a ClosedAndArchived history row stamped with the current action user from
        /// ConnectionManager, the given date and its Hijri form, and the releasing authority. It
        /// then hands the row and the id to TransactionRepo.CloseTransaction.
        /// </summary>
        public void CloseTransaction(int id, DateTime date, string comment, int authorityCode)
        {
            var transactionHistory = new AcTransactionHistory
            {
                TransactionCode = id,
                TransactionStatusCode = TransactionStatus.ClosedAndArchived,
                ChangedBy = ApplicationContext.ConnectionManager.ActionBy,
                ChangeDate = date,
                ChangeDateHijri = DateUtilities.ConvertDateToHijri(date),
                Comment = comment,
                AuthorityReleaseCode = authorityCode
            };
            _unitOfWork.TransactionRepo.CloseTransaction(id, transactionHistory);

        }
        /// <summary>
        /// With no replies the transaction status becomes Skipped. Otherwise the reply with the
        /// highest code is set to Opened, its mailbox notification is closed, and that reply's
        /// authority becomes the export authority of the new history row. The latest Export history
        /// row is then copied into a New entry released by userAuthorityCode.
        /// </summary>
        public void RevokeSkippedTransaction(int id, int acAuthorityCode, DateTime clientDateTime, string changeDateHijri, int securityUserCode, int userAuthorityCode)
        {
            var userAuth = userAuthorityCode;

            var transaction = _unitOfWork.TransactionRepo.GetTransactionWithHistoryById(id);
            var replyTransList = _unitOfWork.TransactionReplyRepo.GetAllReplyByTransCode(id);

            if (replyTransList.Count == 0)
            {
                _unitOfWork.TransactionRepo.UpdateTransactionStatusCode(transaction, TransactionStatus.Skipped);
            }
            else
            {
                var replyTrans = replyTransList.OrderDescending().First();
                var getReply = _unitOfWork.TransactionReplyRepo.GetById(replyTrans);
                _unitOfWork.TransactionReplyRepo.UpdateTransactionReplyStatusCode(getReply, AcReplyStatus.Opened);

                userAuth = getReply.AuthorityCode;

                _unitOfWork.NotificationRepo.UpdateNotificationClosed(SecurityModuleId.MailBox, new List<int> { getReply.TransactionReplyCode });
            }

            var acReferralRowId = transaction.TransactionHistories.Where(p => p.TransactionStatusCode == TransactionStatus.Export).OrderByDescending(p => p.TransactionHistoryCode).Select(p => p.TransactionHistoryCode).FirstOrDefault();
            // acReferralRowId is 0 when the transaction has no Export history, and then this
            // yields null and the next statement throws NullReferenceException. The transaction
            // must have been exported at least once.
            var transactionHistory = _unitOfWork.TransactionHistoryRepo.GetAllQueryable().Where(w => w.TransactionHistoryCode == acReferralRowId).SingleOrDefault();

            //Remove ID to add new transaction
            transactionHistory!.TransactionHistoryCode = 0;
            transactionHistory.AuthorityExportCode = userAuth;
            transactionHistory.AuthorityReleaseCode = userAuthorityCode;
            transactionHistory.TransactionStatusCode = TransactionStatus.New;
            transactionHistory.ChangeDate = clientDateTime;
            transactionHistory.ChangeDateHijri = changeDateHijri;
            transactionHistory.ChangedBy = securityUserCode;
            transactionHistory.Comment = ApplicationContext.AppConfiguration.IsArabicLanguage ? "تم سحب المعاملة" : "The transaction was revoked";
            _unitOfWork.TransactionHistoryRepo.Add(transactionHistory);

        }
        /// <summary>
        /// With no replies the status becomes New when acAuthorityCode owns the transaction, else
        /// Skipped. Otherwise the reply with the highest code is set to Ignored and its mailbox
        /// notification is closed. The latest Export history row is then rewritten as a Skipped
        /// entry by acAuthorityCode and passed to Add with its TransactionHistoryCode unchanged.
        /// </summary>
        public void RevokeTransaction(int id, int acAuthorityCode, DateTime clientDateTime, string changeDateHijri, int securityUserCode)
        {
            byte transactionStatusCode;
            var transaction = _unitOfWork.TransactionRepo.GetTransactionWithHistoryById(id);
            var replyTransList = _unitOfWork.TransactionReplyRepo.GetAllReplyByTransCode(id);

            if (replyTransList.Count == 0)
            {
                transactionStatusCode = transaction.AuthorityCode == acAuthorityCode ? TransactionStatus.New : TransactionStatus.Skipped;
                _unitOfWork.TransactionRepo.UpdateTransactionStatusCode(transaction, transactionStatusCode);
            }
            else
            {
                var replyTrans = replyTransList.OrderDescending().First();
                var getReply = _unitOfWork.TransactionReplyRepo.GetById(replyTrans);
                _unitOfWork.TransactionReplyRepo.UpdateTransactionReplyStatusCode(getReply, AcReplyStatus.Ignored);
                _unitOfWork.NotificationRepo.UpdateNotificationClosed(SecurityModuleId.MailBox, new List<int> { getReply.TransactionReplyCode });
            }

            var acReferralRowId = transaction.TransactionHistories.Where(p => p.TransactionStatusCode == TransactionStatus.Export).OrderByDescending(p => p.TransactionHistoryCode).Select(p => p.TransactionHistoryCode).FirstOrDefault();
            // As in RevokeSkippedTransaction, a transaction with no Export history makes this null
            // and the next line throws.
            var transactionHistory = _unitOfWork.TransactionHistoryRepo.GetAllQueryable().Where(w => w.TransactionHistoryCode == acReferralRowId).SingleOrDefault();

            transactionHistory!.AuthorityExportCode = acAuthorityCode;
            transactionHistory.AuthorityReleaseCode = acAuthorityCode;
            transactionHistory.TransactionStatusCode = TransactionStatus.Skipped;
            transactionHistory.ChangeDate = clientDateTime;
            transactionHistory.ChangeDateHijri = changeDateHijri;
            transactionHistory.ChangedBy = securityUserCode;
            transactionHistory.Comment = ApplicationContext.AppConfiguration.IsArabicLanguage ? "تم سحب المعاملة" : "The transaction was revoked";
            _unitOfWork.TransactionHistoryRepo.Add(transactionHistory);

        }
        /// <summary>
        /// Returns the export authority of the latest history row by ChangeDate, or 0 when there is
        /// no history or that row has no export authority.
        /// </summary>
        public int PendingAuthorityCode(int transactionCode)
        {
            var pendingAuthorityCode = _unitOfWork.TransactionHistoryRepo.GetAllQueryable()
                .Where(p => p.TransactionCode == transactionCode)
                .OrderByDescending(p => p.ChangeDate)
                .Select(p => p.AuthorityExportCode)
                .FirstOrDefault();
            return pendingAuthorityCode ?? 0;
        }
        /// <summary>
        /// The caller's incoming transactions before any search filter, chosen by the kind of
        /// authority as GetIncomingTransactionsQueryable chooses them; the counters add the
        /// location and year rules.
        /// </summary>
        protected IQueryable<AcTransaction> GetTransactionsCountBaseQuary(TransactionSearch search)
        {
            // A null authority list is treated as empty, so the count path does not throw where
            // the grid query would.
            var myAuthoritiesIdz = search.MyAuthoritiesIdz ?? new List<int?>();
            var authorityKind = myAuthoritiesIdz.Count() <= 1
                ? _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode)).Select(p => p.AuthorityKind).FirstOrDefault()
                : AuthorityKind.StaffAuthority;
            var transactions = _unitOfWork.TransactionRepo.GetAllQueryable();
            if (authorityKind == AuthorityKind.FatherAuthority)
            {
                return transactions.Where(p => p.TransactionStatusCode != TransactionStatus.New && p.TransactionStatusCode != TransactionStatus.Skipped
                    && !myAuthoritiesIdz.Contains(p.AuthorityCode));
            }
            if (authorityKind == AuthorityKind.StaffAuthority && search.SrchACMode == AcMode.Inquiries)
            {
                return transactions.Where(p => p.TransactionStatusCode != TransactionStatus.New && !myAuthoritiesIdz.Contains(p.AuthorityCode));
            }
            // This branch tests authority links and image links inside SQL rather than loading
            // code lists first, so the whole count runs as one query.
            return transactions.Where(p => (p.TransactionAuthorities.Any(a => myAuthoritiesIdz.Contains(a.AuthorityCode))
                    || p.TransactionAuthorityImages.Any(a => myAuthoritiesIdz.Contains(a.AuthorityCode)))
                && (p.TransactionStatusCode == TransactionStatus.Export
                    || p.TransactionStatusCode == TransactionStatus.ClosedAndArchived || p.TransactionStatusCode == TransactionStatus.ClosedAndFiled));
        }

        /// <summary>
        /// Applies the same location and year rules as the grid query outside related mode. The
        /// search-field filters and the received, pending and exceeded-duration filters are not
        /// applied, so this count can exceed the filtered grid's row count.
        /// </summary>
        public int GetIncomingTransactionsCount(TransactionSearch search)
        {
            var year = DateTime.UtcNow.Year;
            var locationCode = search.LocationCode ?? 0;
            var transQry = GetTransactionsCountBaseQuary(search);

            var totalCount = transQry.Where(p => p.LocationCode == locationCode || p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode))
                .Where(p => p.TransactionDate.Year == year || (p.TransactionDate.Year != year && p.TransactionStatusCode != TransactionStatus.ClosedAndArchived))
                .Count();

            return totalCount;
        }

        /// <summary>
        /// Lists non-deleted user links for the authority. A user's email falls back to the linked
        /// employee record's email when the user's own email is null, and the name follows
        /// IsArabicLanguage.
        /// </summary>
        public List<SecurityUserDto> GetAuthorityUsers(int authorityCode)
        {
            return _unitOfWork.SecurityUserAuthorityRepo.GetAllQueryable()
                .Where(p => p.AuthorityCode == authorityCode)
                .Where(p => !p.IsDeleted)
                .Select(p => new SecurityUserDto()
                {
                    Name = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.SecurityUserCodeNavigation.Arabic_Name : p.SecurityUserCodeNavigation.Name,
                    Email = p.SecurityUserCodeNavigation.Email ?? p.SecurityUserCodeNavigation.EmployeeCodeNavigation.EMail,
                    RecieveEmailNotifications = p.SecurityUserCodeNavigation.RecieveEmailNotifications,
                    SecurityUserCode = p.SecurityUserCodeNavigation.SecurityUserCode
                })
                .ToList();
        }
    }
}
