/*
 * Serves the incoming-transaction screens: paged and full listings, dashboard counts, preparing
 * and saving a referral or return, priority changes, links to related transactions, and enquiries
 * sent to authorities. The methods read and write through the injected unit of work, and
 * AutoMapper converts between entities and DTOs. Write paths first copy LogData onto the unit of
 * work, then stage changes and commit. SaveReferral wraps its three commits in one ambient
 * TransactionScope, logs the collected audit data after the scope, and only then sends email.
 * Notification and email templates come from GetEmailTemplate, which fills a template body with
 * the transaction's details.
 */
using BLL.TelleTor.Helper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using LoggingDB;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.BLL;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Helper;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Transactions;
using AutoMapper;
 


namespace BLL.TelleTor.AppService.AdminComm;
/// <summary>
/// Incoming-side operations built on the shared TransactionAppService, which supplies GetById,
/// serial and history helpers, pending-authority lookups and the incoming query.
/// </summary>
public class IncomingTransactionAppService : TransactionAppService, IIncomingTransactionAppService
{

    /// <summary>
    /// Holds the same unit of work instance that was handed to the base constructor, so base
    /// helpers and this class stage and commit on one context.
    /// </summary>
    private readonly IUnitOfWork _unitOfWork;
    private readonly IMapper _mapper;
    /// <summary>
    /// Both dependencies go to the base class and are kept here as well.
    /// </summary>
    public IncomingTransactionAppService(IUnitOfWork unitOfWork, IMapper mapper) : base(unitOfWork, mapper)
    {
        _unitOfWork = unitOfWork;
        _mapper = mapper;
    }

    public PagingResult<TransactionGridDto> GetIncomingTransactionsPaging(TransactionSearch search, DateTime dateTime, bool isForRelated)
    {
        // With no sort from the caller, the page is ordered by TransactionDate, newest first.
        if (search.PagingRequest.Sort == null)
        {
            search.PagingRequest.Sort = [new SortObject { ColumnName = "TransactionDate", SortDirection = SortDirection.Descending }];
        }
        // A user with no authorities gets an empty page, and the database is not queried.
        if (!search.MyAuthoritiesIdz.Any())
            return new PagingResult<TransactionGridDto>();
        // The config value is looked up by the enum member's name. It is turned into a flag on the
        // search object so the grid knows whether export is allowed. A null value reads as false.
        search.CanExportTransaction = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.AcCanExportTransaction)));
        return GetIncomingTransactionsQueryable(search, dateTime, isForRelated, search.UserAuthorityCode).ToPagingResult(search.PagingRequest);
    }

    /// <summary>
    /// Unlike the paged version, this has no empty-authority short-cut and no default sort. It
    /// always passes false for the related flag and returns every matching row.
    /// </summary>
    public List<TransactionGridDto> GetIncomingTransaction_Read(TransactionSearch search, DateTime dateTime)
    {
        return GetIncomingTransactionsQueryable(search, dateTime, false, search.UserAuthorityCode).ToList();
    }

    public IncomingTransPrepareStatisticsDto GetStatistics(TransactionSearch search)
    {
        // With no authorities, every count stays at its default of zero.
        if (!search.MyAuthoritiesIdz.Any())
            return new IncomingTransPrepareStatisticsDto();
        IncomingTransPrepareStatisticsDto model = new();
        model.IncomingTransCount = GetIncomingTransactionsCount(search);
        model.PendingTransCount = GetPendingTransactionsCount(search);
        // Closed is derived rather than queried. For example, 40 incoming and 15 pending give 25
        // closed.
        model.ClosedTransCount = model.IncomingTransCount - model.PendingTransCount;
        model.PendingOutGoingTransCount = GetPendingOutGoingTransactionsCount(search);
        return model;
    }

    public int GetPendingTransactionsCount(TransactionSearch search)
    {
        // The year test in the second Where keeps any row whose status code is not 5, whichever
        // year the transaction falls in.
        var currYear = DateTime.UtcNow.Year;
        var locationCode = search.LocationCode.GetValueOrDefault();
        // Keeps transactions at the search location, either as their own location or as one of
        // their extra transaction locations, then materialises only their codes.
        var myTrans = GetTransactionsCountBaseQuary(search)
            .Where(p => p.LocationCode == locationCode
            || p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode))
            .Where(p => (p.TransactionDate.Year == currYear && p.TransactionStatusCode != 5)
             || (p.TransactionDate.Year != currYear && p.TransactionStatusCode != 5)).Select(p => p.TransactionCode).ToList();
        // Only the first authority id is used, and a null id becomes 0. An empty list also yields
        // 0.
        int ActionAuthorityCode = search.MyAuthoritiesIdz.Select(p => p ?? 0).FirstOrDefault();
        var lstPendingTransaction = _unitOfWork.TransactionRepo.GetPendingTransaction(ActionAuthorityCode).ToList();
        // Counts the location's codes that also appear in the pending list. For example, codes
        // [10, 11, 12] against pending [11, 12, 30] give 2.
        return myTrans.Count(p => lstPendingTransaction.Contains(p));
    }

    public int GetPendingOutGoingTransactionsCount(TransactionSearch search)
    {
        var locationCode = search.LocationCode.GetValueOrDefault();
        // Selects transactions owned by one of the user's authorities, at the search location,
        // whose status is neither 1 nor 5.
        var query = _unitOfWork.TransactionRepo.GetAllQueryable()
            .Where(p => p.TransactionStatusCode != 1 && search.MyAuthoritiesIdz.Contains(p.AuthorityCode))
            .Where(p => p.LocationCode == locationCode
                            || p.AC_TransactionLocation.Select(s => s.LocationCode).Contains(locationCode))
            .Where(p => p.TransactionStatusCode != 5)
            .AsQueryable();
        var countTransactions = 0;
        // Enumerating the query runs it, and then each transaction issues its own history query.
        // The cost grows with the number of matching transactions.
        foreach (var transaction in query)
        {
            // Only the newest history row, by ChangeDate, decides the outcome. Older exports to
            // the user's authorities are ignored.
            var lastTransaction = _unitOfWork.TransactionHistoryRepo
                  .GetAllQueryable()
                  .Where(p => p.TransactionCode == transaction.TransactionCode)
                  .OrderByDescending(p => p.ChangeDate).FirstOrDefault();
            if (lastTransaction != null && lastTransaction.AuthorityExportCode != null)
            {
                // A transaction counts when its latest history row was exported to one of the
                // user's own authorities.
                if (lastTransaction.AuthorityExportCode.HasValue && search.MyAuthoritiesIdz.Contains(lastTransaction.AuthorityExportCode))
                {
                    countTransactions++;
                }
            }
        }
        return countTransactions;

    }

    public IncomingTransactionReferralPrepareDto GetPrepareReferralTransaction(int transactionCode, bool isExternal, DateTime dateTime)
    {
        IncomingTransactionReferralPrepareDto model = new();
        // The serial and authority serial set below change only the returned DTO. Nothing in this
        // method saves them.
        var transaction = GetById(transactionCode);
        // Two-digit year used for serial numbering. A year ending in 07 gives 7.
        var currDay = (byte)(dateTime.Year % 100);
        // An existing serial is kept. Otherwise the next serial is proposed for the transaction's
        // location, year and internal or external kind.
        transaction.TransactionSerial = transaction.TransactionSerial == null ? GetNextTransactionSerial(transaction.LocationCode, currDay, isExternal) : transaction.TransactionSerial;
        // External transactions show the releasing authority's external serial; internal ones show
        // its ordinary serial.
        transaction.AuthoritySerial = isExternal ? transaction.AuthorityRelease.ExternalAuthoritySerial : transaction.AuthorityRelease.AuthoritySerial;
        model.Authorities = _mapper.Map<List<AuthorityDto>>(_unitOfWork.AuthorityRepo.GetAll());
        model.ActionTypes = GetActionTypes();
        model.TransactionGetByIdDto = transaction;
        var notificationTypes = new int[] { 1, 3, 4, 15, 11 };
        // Opening the referral screen marks this transaction's notifications of the listed types
        // as read.
        MarkAsReadNotification(transactionCode, notificationTypes, dateTime);
        return model;
    }

    public bool SaveReferral(TransactionSaveDto model, DateTime dateTime)
    {
        _unitOfWork.LogData = LogData;
        // A referral must not reuse a serial already taken for the same location, year and kind. A
        // return instead needs a comment and clears all serial fields.
        if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Related)
        {
            if (IsTransactionSerialExist(model.LocationCode, model.TransactionCode, model.TransactionSerial, model.TransactionYear, model.IsExternal))
            {
                throw new CustomException(AdminCommRes.TransactionSerialAlreadyExist);
            }
        }
        else if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Returned)
        {
            if (string.IsNullOrEmpty(model.Comment))
            {
                throw new CustomException(AdminCommRes.CommentRequired);
            }
            model.TransactionSerial = null;
            model.TransactionYear = null;
            model.AuthoritySerial = null;
        }
        // Each target authority is swapped for its delegate whenever GetDelegatedAuthority returns
        // one for the transaction date. This runs before the histories are built, so history rows
        // record the delegate.
        if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Related)
        {
            foreach (var da in model.TransactionAuthorities)
            {
                var DelegatedAuthority = GetDelegatedAuthority(da.AuthorityCode, model.TransactionDate);
                if (DelegatedAuthority != null)
                {
                    da.AuthorityCode = DelegatedAuthority.Value;
                }
            }

        }
        EmailTemplateDto? employeeNotificationEmailTemplate = null;
        EmailTemplateDto? authorityNotificationEmailTemplate = null;
        EmailTemplateDto? sourceAuthorityNotificationEmailTemplate = null;
        // History rows are appended to the DTO before mapping, so they are saved together with the
        // transaction by ReferralTransaction.
        model.TransactionHistories.AddRange(CreateTransactionHistories(dateTime, model));
        var transaction = _mapper.Map<AcTransaction>(model);
        var auditData = new List<AuditDataModel>();
        var isSendMail = false;
        List<SecurityUser> employee = new();
        List<SecurityUser> authorityEmp = new();
        List<SecurityUser> sourceAuthorityEmp = new();
        // One ambient transaction covers the referral, the locations and the notification updates.
        // Leaving the block by an exception before Complete rolls all three commits back, and no
        // mail is sent.
        using (var sc = new TransactionScope(TransactionScopeOption.Required,
                        new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout },
                        TransactionScopeAsyncFlowOption.Enabled))
        {
            _unitOfWork.TransactionRepo.ReferralTransaction(transaction);
            // Each CommitTransaction returns audit entries. They are gathered here and logged only
            // after the scope completes.
            auditData = _unitOfWork.CommitTransaction();
            SaveTransactionLocations(model.TransactionCode.GetValueOrDefault(), model.LocationCode);
            auditData.AddRange(_unitOfWork.CommitTransaction());
            var transCode = model.TransactionCode.GetValueOrDefault();
            // A referral notifies the users of the sending authority and of every target
            // authority. Any other status, including a return, notifies only the source
            // authority's users.
            if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Related)
            {
                employeeNotificationEmailTemplate = GetEmailTemplate(model.TransactionCode.GetValueOrDefault(), SharedKernel.TelleTor.EmailTemplateCodes.TransactionReferralToDepartment_EmpNotification);
                authorityNotificationEmailTemplate = GetEmailTemplate(model.TransactionCode.GetValueOrDefault(), SharedKernel.TelleTor.EmailTemplateCodes.TransactionReferralToDepartment_AuthorityNotification);
                employee = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode });
                if (employee != null)
                {
                    SendNotificationToUser(transCode, employeeNotificationEmailTemplate, model.NotificationUrl,
                        employee.Select(p => p.SecurityUserCode).ToList());
                }
                var authorities = model.TransactionAuthorities.Select(p => p.AuthorityCode).ToList();
                authorityEmp = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(authorities);
                if (authorityEmp != null)
                {
                    SendNotificationToUser(transCode, authorityNotificationEmailTemplate, model.NotificationUrl,
                        authorityEmp.Select(p => p.SecurityUserCode).ToList());
                }
            }
            else
            {
                sourceAuthorityNotificationEmailTemplate = GetEmailTemplate(model.TransactionCode.GetValueOrDefault(), SharedKernel.TelleTor.EmailTemplateCodes.SourceTransactionReturned);
                sourceAuthorityEmp = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode });
                if (sourceAuthorityEmp != null)
                {
                    SendNotificationToUser(transCode, sourceAuthorityNotificationEmailTemplate, model.NotificationUrl,
                     sourceAuthorityEmp.Select(p => p.SecurityUserCode).ToList());
                }
            }
            // Marks both incoming notification types for this transaction as acted on for the
            // user's authority, so they stop showing as waiting.
            _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(model.TransactionCode.GetValueOrDefault(), model.UserAuthorityCode, (int)NotificationTypes.Incoming_TransactionWaitingToProcedure);
            _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(model.TransactionCode.GetValueOrDefault(), model.UserAuthorityCode, (int)NotificationTypes.Incoming_TransactionWaitingApprove);
            auditData.AddRange(_unitOfWork.CommitTransaction());

            sc.Complete();
        }
        // Runs only after a successful Complete, so audit data is never logged for a rolled-back
        // save.
        _unitOfWork.LogSaveChangesData(auditData);
        // Mail goes out after the database work, outside the transaction. The method returns true
        // whenever it reaches this point, whether or not any recipient was found.
        if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Related)
        {
            SendMail(model.TransactionCode.GetValueOrDefault(), DAL.TelleTor.ApplicationContext.AppConfiguration.EmailFilesFolder, employee, employeeNotificationEmailTemplate);
            SendMail(model.TransactionCode.GetValueOrDefault(), DAL.TelleTor.ApplicationContext.AppConfiguration.EmailFilesFolder, authorityEmp, authorityNotificationEmailTemplate);
            isSendMail = true;
        }
        else
        {
            SendMail(model.TransactionCode.GetValueOrDefault(), DAL.TelleTor.ApplicationContext.AppConfiguration.EmailFilesFolder, sourceAuthorityEmp, sourceAuthorityNotificationEmailTemplate);
            isSendMail = true;
        }
        return isSendMail;
    }
    public TransactionGetByIdDto GetTransactionById(int id)
    {
        return GetById(id);
    }

    /// <summary>
    /// Changes the priority and records the change as a history row that keeps the current status.
    /// </summary>
    public void EditTransactionChangePriority(int transactionCode, int priorityDegreeCode, int CurrentUserAuthorityCode, DateTime dateTime)
    {
        _unitOfWork.LogData = LogData;
        // Select Transaction
        var model = GetById(transactionCode);
        //Add History
        var history = new AcTransactionHistory();
        history.TransactionStatusCode = model.TransactionStatusCode;
        history.ChangedBy = DAL.TelleTor.ApplicationContext.ConnectionManager.ActionBy;
        history.ChangeDate = dateTime;
        history.ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime, 0);
        history.AuthorityReleaseCode = CurrentUserAuthorityCode;
        // Copies the export authority from the newest existing history row. The transaction must
        // already have at least one history row; with none, the null-forgiving access throws.
        history.AuthorityExportCode = model.TransactionHistories.OrderByDescending(p => p.ChangeDate).FirstOrDefault()!.AuthorityExportCode;
        history.TransactionCode = transactionCode;
        history.Comment = AdminCommRes.ChangePriorityDegreeLabel;
        _unitOfWork.TransactionRepo.ChangePriorityDegree(transactionCode, priorityDegreeCode, history);
        _unitOfWork.Commit();
    }

    public void SaveTransactionRelated(List<TransactionRelatedDto> transactionRelated, DateTime dateTime)
    {
        _unitOfWork.LogData = LogData;
        // A single Hijri date is computed once, so all rows share the same Gregorian and Hijri
        // creation stamps.
        var cDate = DateUtilities.ConvertDateToHijri(dateTime, 0);
        var entities = _mapper.Map<List<AcTransactionRelated>>(transactionRelated);
        foreach (var entity in entities)
        {
            entity.CreatedBy = DAL.TelleTor.ApplicationContext.ConnectionManager.ActionBy;
            entity.CreationDate = dateTime;
            entity.CreationDateHijri = cDate;
        }
        // The target transaction is taken from the first item, so the list must not be empty. It
        // assumes every item refers to that same transaction.
        _unitOfWork.TransactionRelatedRepo.SaveTransactionRelated(entities
            , transactionRelated.FirstOrDefault()!.TransactionCode);
        _unitOfWork.Commit();
    }

    public IncomingPrepareSendTransEnquiryDto GetPrepareSendTransEnquiry(int transactionCode)
    {
        var model = new IncomingPrepareSendTransEnquiryDto();
        // When the config flag is set, the pending lookup is told to consider a single authority.
        var ac_PendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
        var pendingAuthorities = GetPendingAuthorities(transactionCode, ac_PendingOnOneAuthority);
        // An enquiry with status below 3 counts as still open.
        var transHaveOpenEnquiry = _unitOfWork.TransEnquiryRepo.GetAllQueryable().Any(p => p.TransactionCode == transactionCode && p.Status < 3);

        TransactionEnquiryDto transEnquiryDto = new TransactionEnquiryDto();
        // If any pending authority has kind 2, enquiries are not allowed. The content is replaced
        // by a message saying so.
        if (pendingAuthorities.Count(p => p.AuthorityKind == 2) > 0)
        {
            model.IsAcAuthority = true;
            transEnquiryDto.Content = AdminCommRes.CantAddEnquiryToAC;
        }
        else if (!transHaveOpenEnquiry)
        {
            var emailTemplateModel = _unitOfWork.CommonRepo.GetEmailTemplate((int)SharedKernel.TelleTor.EmailTemplateCodes.TransactionInquirySendToDepartment);
            var emailTemplateDto = _mapper.Map<EmailTemplateDto>(emailTemplateModel);
            transEnquiryDto.Content = emailTemplateDto.Body;
        }
        // The default penalty department code comes from config as a string and is matched against
        // department codes to show its name.
        var defaultPenaltyDepartment = Convert.ToString(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACDefaultPenaltyDepartment)));
        transEnquiryDto.PenaltyDepartmentCode = defaultPenaltyDepartment;
        // Both name fields are filled from the single Name column.
        var departments = _unitOfWork.DepartmentRepo.GetAllQueryable().Select(p => new DepartmentListDto
        { DepartmentCode = p.DepartmentCode, Arabic_Name = p.Name, Name = p.Name }).ToList();
        model.PenaltyDepartmentName = departments.Where(p => p.DepartmentCode == defaultPenaltyDepartment)
            .Select(p => DAL.TelleTor.ApplicationContext.AppConfiguration.IsArabicLanguage ? p.Arabic_Name : p.Arabic_Name).FirstOrDefault();
        model.DepartmentList = departments;
        model.PendingAuthorities = pendingAuthorities;
        model.TransHaveOpenEnquiry = transHaveOpenEnquiry;
        model.TransactionEnquiryDto = transEnquiryDto;
        return model;
    }

    /// <summary>
    /// New enquiries start as Pending. One enquiry row is written for each pending authority; an
    /// edit changes the one row of that id, which keeps its authority.
    /// </summary>
    public bool SaveTransEnquiry(TransactionEnquirySaveDto model)
    {
        _unitOfWork.LogData = LogData;
        if (!model.TransactionEnquiryId.HasValue)
        {
            model.Status = (int)DAL.TelleTor.TransactionEnquiryStatus.Pending;
        }
        var ac_PendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
        var pendingAuthorities = GetPendingAuthorities(model.TransactionCode, ac_PendingOnOneAuthority);
        // For a new enquiry, one row is added per pending authority, each with that authority's
        // code. For an edit, the loop breaks after the first pass. With no pending authorities,
        // neither an add nor an edit happens.
        foreach (var item in pendingAuthorities)
        {
            model.AuthorityCode = model.TransactionEnquiryId.HasValue ? _unitOfWork.TransEnquiryRepo.GetById(model.TransactionEnquiryId.Value).AuthorityCode : item.AuthorityCode.GetValueOrDefault();
            var entity = _mapper.Map<AcTransactionEnquiry>(model);
            if (model.TransactionEnquiryId.HasValue)
            {
                _unitOfWork.TransEnquiryRepo.Edit(entity);
                break;
            }
            else
            {
                _unitOfWork.TransEnquiryRepo.Add(entity);
            }
        }

        var emailTemplate = GetEmailTemplate(model.TransactionCode, SharedKernel.TelleTor.EmailTemplateCodes.TransactionInquirySendToDepartment);
        // After the loop, AuthorityCode holds the edited enquiry's or the last pending authority, so
        // only that authority's users are notified. If there are no pending authorities it stays as
        // sent by the caller.
        var employee = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode.GetValueOrDefault() });
        SendNotificationToUser(model.TransactionCode, emailTemplate, model.NotificationUrl,
                        employee.Select(p => p.SecurityUserCode).ToList());
        _unitOfWork.Commit();
        // True only when the notified authority has at least one user.
        return employee != null && employee.Count > 0;

    }

    /// <summary>
    /// The transaction's enquiries, one page of them, as AutoMapping maps them.
    /// </summary>
    public PagingResult<TransactionEnquiryDto> GetTransactionEnquiry(int transactionCode, PagingRequest pagingRequest)
    {
        // Paging is applied to the projected query, so only one page is fetched.
        return _mapper.ProjectTo<TransactionEnquiryDto>(_unitOfWork.TransEnquiryRepo.GetAllQueryable().Where(p => p.TransactionCode == transactionCode))
            .ToPagingResult(pagingRequest);
    }

    public TransactionEnquiryDto EditTransactionEnquiry(int transactionEnquiryId, bool isEdit)
    {
        var transEnquiry = _unitOfWork.TransEnquiryRepo.GetById(transactionEnquiryId);
        var model = _mapper.Map<TransactionEnquiryDto>(transEnquiry);
        // The reply list is built only when viewing rather than editing, and only for an enquiry
        // whose status is not 0.
        if (!isEdit && model.Status != 0)
        {
            var authority = _unitOfWork.AuthorityRepo.GetById(model.AuthorityCode.GetValueOrDefault());
            model.AuthorityName = DAL.TelleTor.ApplicationContext.AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name;
            var transEnquiryReplies = _unitOfWork.TransEnquiryReplyRepo.GetByEnquiryId(transactionEnquiryId);
            var Replies = new List<Reply>();
            // The enquiry's own reply, if an authority user answered, comes first, followed by
            // each reply row in the order returned. For example, one direct reply and two reply
            // rows give three entries.
            if (model.AuthorityUserCode != null)
            {
                var reply = new Reply();
                var secUser = _unitOfWork.SecurityUserRepo.GetSecurityUser(model.AuthorityUserCode.Value);
                reply.ReplyContent = model.ReplyContent;
                reply.SecurityUserName = DAL.TelleTor.ApplicationContext.AppConfiguration.IsArabicLanguage ? secUser.Arabic_Name : secUser.Name;
                Replies.Add(reply);
            }
            if (transEnquiryReplies.Count > 0)
            {
                foreach (var item in transEnquiryReplies)
                {
                    var reply = new Reply();
                    var secUser = _unitOfWork.SecurityUserRepo.GetSecurityUser(item.UserCode);
                    reply.ReplyContent = item.ReplyContent;
                    reply.SecurityUserName = DAL.TelleTor.ApplicationContext.AppConfiguration.IsArabicLanguage ? secUser.Arabic_Name : secUser.Name;
                    Replies.Add(reply);
                }
            }
            // ReplyList is replaced only when there is at least one reply. Otherwise it keeps
            // whatever the mapping produced.
            if (Replies.Count > 0)
            {
                model.ReplyList = new List<Reply>();
                model.ReplyList.AddRange(Replies);
            }
        }
        return model;
    }

    private List<TransactionHistoryDto> CreateTransactionHistories(DateTime clientDateTime, TransactionSaveDto model)
    {
        List<TransactionHistoryDto> histories = new List<TransactionHistoryDto>();
        // A return produces one history row, exported back to the source authority. A referral
        // produces one row per target authority, for example three rows for three targets, all
        // sharing one timestamp. Any other status produces none.
        if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Returned)
        {
            var history = new TransactionHistoryDto();
            history.TransactionStatusCode = model.TransactionStatusCode;
            history.TransactionCode = model.TransactionCode.GetValueOrDefault();
            history.ChangedBy = DAL.TelleTor.ApplicationContext.ConnectionManager.ActionBy;
            history.ChangeDate = clientDateTime;
            history.ChangeDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime, 0);
            history.Comment = model.Comment;
            history.AuthorityReleaseCode = model.ACAuthorityCode;
            history.AuthorityExportCode = model.AuthorityCode;
            histories.Add(history);
        }
        else if (model.TransactionStatusCode == (int)SharedKernel.TelleTor.TransactionStatusCodes.Related)
        {
            foreach (var item in model.TransactionAuthorities)
            {
                var history = new TransactionHistoryDto();
                history.TransactionStatusCode = model.TransactionStatusCode;
                history.TransactionCode = model.TransactionCode.GetValueOrDefault();
                history.ChangedBy = DAL.TelleTor.ApplicationContext.ConnectionManager.ActionBy;
                history.ChangeDate = clientDateTime;
                history.ChangeDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime, 0);
                history.Comment = model.Comment;
                history.AuthorityReleaseCode = model.ACAuthorityCode;
                history.AuthorityExportCode = item.AuthorityCode;
                histories.Add(history);
            }
        }
        return histories;
    }
    /// <summary>
    /// Passes the arguments on in the order the shared helper expects, with the unit of work first.
    /// </summary>
    private void SendNotificationToUser(int entityCode, EmailTemplateDto? emailTemplate, string? notificationUrl, List<int> listNotificationUser)
    {
        TelleTorHelper.SendNotificationToUser(_unitOfWork, listNotificationUser, entityCode, emailTemplate, notificationUrl);
    }

    private bool SendMail(int entityCode, string? notificationUrl, List<SecurityUser> listNotificationUser, EmailTemplateDto? emailTemplate)
    {
        // Recipients are filtered by the template's type. When no one qualifies, nothing is sent
        // and false is returned.
        var toMailingList = _unitOfWork.CommonRepo.GetToMailingList(listNotificationUser, emailTemplate.EmailTemplateTypeCode);
        if (toMailingList != null && toMailingList.Any())
        {
            // The send call's result is not awaited, so delivery runs on after this method
            // returns.
            SharedKernel.BLL.ExtensionMethods.SendMailWithEmbeddedImagesAsync(
                            SystemModules.Correspondence
                            , toMailingList
                            , new List<EmployeeDto>()
                            , null
                            , emailTemplate.Subject
                            , emailTemplate.Body
                            , entityCode
                            , DAL.TelleTor.ApplicationContext.ConnectionManager.ActionBy
                            , SendMailData.IsSendMail
                            , SendMailData.IsGeneralPassword
                            , DAL.TelleTor.ApplicationContext.AppConfiguration.BranchConnectionString
                            , notificationUrl
                );
            return true;
        }
        return false;
    }
    /// <summary>
    /// Loads a short summary of the transaction and fills the template body's placeholders with it
    /// through RazorParse. The subject is left as stored.
    /// </summary>
    private EmailTemplateDto GetEmailTemplate(int entityCode, SharedKernel.TelleTor.EmailTemplateCodes emailTemplateCode)
    {
        var entity = _unitOfWork.TransactionRepo.GetTransactionMinDetail(entityCode, DAL.TelleTor.ApplicationContext.AppConfiguration.IsArabicLanguage);
        var emailTemplateModel = _unitOfWork.CommonRepo.GetEmailTemplate((int)emailTemplateCode);
        var emailTemplateDto = _mapper.Map<EmailTemplateDto>(emailTemplateModel);
        var fields = new TransactionFields();
        fields.TransactionEncode = entity.TransactionEncode;
        fields.ReleaseAuthority = entity.AuthorityName;
        // Dates are written in ISO form, for example 2-digit month and day as yyyy-MM-dd.
        fields.TransactionDate = entity.TransactionDate.ToString("yyyy-MM-dd");
        fields.PriorityDegree = entity.PriorityDegreeName;
        // The kind is shown as the localised external or internal label, chosen by the IsExternal
        // flag.
        fields.TransactionKind = entity.IsExternal ? AdminCommRes.MsgExternal : AdminCommRes.MsgInternal;
        fields.Subject = entity.Subject;
        fields.Body = entity.Body;
        emailTemplateDto.Body = emailTemplateDto.Body.RazorParse(fields);
        return emailTemplateDto;
    }

}
