/*
 * Drives the reply chain of a transaction enquiry, in which each status decides who answers next.
 * Save advances the status in a fixed order: New, then AccountantReply or ReleaserReply, then a
 * forward step chosen by the caller, then CEOReply, and finally CompleteResponse. Along the way
 * Save fills the current user's reply row and adds an empty reply row for the next responder, whom
 * GetReplayUserCode picks. After committing, Save marks the notification as acted on and, when
 * someone is left to notify, sends them a notification built from the transaction's email
 * template. The remaining methods read replies back as display lists or as paged grid rows in the
 * current language.
 */
using DALTATO.ExtensionMethods.Paging;
using AutoMapper;
using BLL.TelleTor.Helper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm;
using Models.TelleTor.Resource;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Helper;

namespace BLL.TelleTor.AppService.AdminComm
{

    public class TransEnquiryReplyAppService : ITransEnquiryReplyAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;
        

        private readonly IMapper _mapper;
        /// <summary>
        /// Copied onto the unit of work at the start of Save, before any change is staged.
        /// </summary>
        public LogData LogData { get; set; }
        public SendMailData SendMailData { get; set; }

        public TransEnquiryReplyAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        /// <summary>
        /// Returns the name to show as pending for an enquiry in the given status. For the reply
        /// statuses it is the last user's name in the current language. For New it is auth shown as
        /// "code-name", so authority 12 named Finance gives "12-Finance". For the forward-response
        /// and CEO-reply statuses it is currAuthAc shown the same way. It returns null when the
        /// object needed is null, and an empty string for any other status.
        /// </summary>
        private static string GetPendingUserName(byte status, AC_Authority auth, AC_Authority currAuthAc, int authorityCode, SecurityUser lastUser)
        {
            switch (status)
            {
                case (byte)TransactionEnquiryStatus.AccountantReply:
                case (byte)TransactionEnquiryStatus.ReleaserReply:
                case (byte)TransactionEnquiryStatus.CEOForwardResponse:

                    if (lastUser is null)
                        return null;

                    if (ApplicationContext.AppConfiguration.CurrentLanguage == Languages.ar)
                        return lastUser.Arabic_Name;

                    return lastUser.Name;

                case (byte)TransactionEnquiryStatus.New:

                    if (auth is null)
                        return null;

                    return $"{auth.AuthorityCode}-{(ApplicationContext.AppConfiguration.CurrentLanguage == Languages.ar ? auth.Arabic_Name : auth.Name)}";

                case (byte)TransactionEnquiryStatus.ReleaserForwardResponse:
                case (byte)TransactionEnquiryStatus.CEOReply:
                    if (currAuthAc is null)
                        return null;

                    return $"{currAuthAc.AuthorityCode}-{(ApplicationContext.AppConfiguration.CurrentLanguage == Languages.ar ? currAuthAc.Arabic_Name : currAuthAc.Name)}";
                default:
                    return string.Empty;
            }
        }

        public TransactionEnquiryReplyPrepareSaveDto GetPrepareTransEnquiryReplyForSave(int? transactionEnquiryId)
        {
            var result = new TransactionEnquiryReplyPrepareSaveDto();
            
            AcTransactionEnquiry transEnquiry = _unitOfWork.TransEnquiryRepo.GetById(transactionEnquiryId.GetValueOrDefault());

            // IsCEO is set only for an enquiry awaiting the releaser's reply.
            if (transEnquiry.Status == (byte)TransactionEnquiryStatus.ReleaserReply)
                result.IsCEO = true;

            // A New enquiry has no replies yet, so ReplyList is left unset.
            if (transEnquiry.Status != (byte)TransactionEnquiryStatus.New)
            {
                var reply = new List<Models.TelleTor.AdminComm.Reply>();
                // The enquiry's own reply, stored on the enquiry row, is listed first, before the
                // separate reply rows.
                if(transEnquiry.AuthorityUserCode is not null)
                {
                    Models.TelleTor.AdminComm.Reply rep = new Reply();
                    SecurityUser securityUser = _unitOfWork.SecurityUserRepo.GetSecurityUser(transEnquiry.AuthorityUserCode.GetValueOrDefault());

                    rep.ReplyContent = transEnquiry.ReplyContent;
                    rep.SecurityUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? securityUser.Arabic_Name : securityUser.Name;
                    // Each reply is dated by its last modification, falling back to its creation
                    // date.
                    rep.ReplyDate = transEnquiry.ModificationDate.HasValue ? transEnquiry.ModificationDate : transEnquiry.CreationDate;
                    
                    reply.Add(rep);
                }
               
                List<AcTransactionEnquiryReply> enquiries = _unitOfWork.TransEnquiryReplyRepo.GetByEnquiryId(transactionEnquiryId.GetValueOrDefault());

                if (enquiries.Count > 0)
                {
                    // Loads the users of all reply rows in one call and matches each row to its
                    // user in memory.
                    List<SecurityUser> securityUsers = _unitOfWork.SecurityUserRepo.GetSecurityUserByIdz(enquiries.Select(p => p.UserCode).ToList());

                    foreach (var item in enquiries)
                    {
                        Models.TelleTor.AdminComm.Reply enquiryReply = new Models.TelleTor.AdminComm.Reply();
                        SecurityUser securityUser = securityUsers.Where(p => p.SecurityUserCode == item.UserCode).FirstOrDefault();

                        enquiryReply.ReplyContent = item.ReplyContent;
                        enquiryReply.SecurityUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? securityUser.Arabic_Name : securityUser.Name;
                        enquiryReply.ReplyDate = item.ModificationDate.HasValue ? item.ModificationDate : item.CreationDate;
                        reply.Add(enquiryReply);
                    }
                }

                // ReplyList is created only when at least one reply was found, so with no replies
                // it stays unset.
                if (reply.Count > 0)
                {
                    result.ReplyList = new List<Models.TelleTor.AdminComm.Reply>();
                    result.ReplyList.AddRange(reply);
                }
               
            }

            result.Status = transEnquiry.Status;
            // A null transactionEnquiryId is reported as 0.
            result.TransactionEnquiryId = transactionEnquiryId.GetValueOrDefault();
            return result;
        }

        /// <summary>
        /// Advances the enquiry one step according to its stored status. Each branch fills in the
        /// acting user's reply and, where the chain goes on, adds a reply row with null content for
        /// the next user. That next user later finds the row through GetByUserCode with their own
        /// code. Always returns true once the three commits succeed.
        /// </summary>
        public bool Save(TransactionEnquiryReplySaveDto model, DateTime clientDateTime)
        {
            _unitOfWork.LogData = LogData;
            AcTransactionEnquiry transactionEnquiry = _unitOfWork.TransEnquiryRepo.GetById(model.TransactionEnquiryId);
            List<int> usersToNotify = new List<int>();


            #region محاسب مالي يقوم بالرد

            // First answer: the acting user's reply is written onto the enquiry row itself, not
            // into a reply row.
            if (transactionEnquiry.Status == (byte)TransactionEnquiryStatus.New)
            {
                transactionEnquiry.ReplyContent = model.ReplyContent;
                transactionEnquiry.AuthorityUserCode = ApplicationContext.ConnectionManager.ActionBy;
                transactionEnquiry.Status = (byte)TransactionEnquiryStatus.AccountantReply;

                int authorityCode = transactionEnquiry.AuthorityCode;
                // A missing authority level is treated as PrimaryAccountant, so the status skips
                // straight to ReleaserReply.
                byte? level = _unitOfWork.AuthorityRepo.GetAuthorityLevel(authorityCode);

                if (level is null)
                    level = (byte)AuthorityLevel.PrimaryAccountant;

                if (level == (byte)AuthorityLevel.PrimaryAccountant)
                    transactionEnquiry.Status = (byte)TransactionEnquiryStatus.ReleaserReply;

                transactionEnquiry.ModificationDate = clientDateTime;
                transactionEnquiry.ModifiedBy = ApplicationContext.ConnectionManager.ActionBy;
                transactionEnquiry.ModificationDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime, 0);

                _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);

                //الرد المعتمد منه
                model.ReplyContent = null;
                // Clears the content so the mapped row starts as an empty reply that the chosen
                // user fills in later.
                model.UserCode = GetReplayUserCode(model.TransactionEnquiryId);

                // If the chosen responder is the current user, the status is moved to
                // ReleaserReply and the lookup runs again. GetReplayUserCode branches on the
                // enquiry's status, so the second lookup can return a different user.
                if (model.UserCode == ApplicationContext.ConnectionManager.ActionBy)
                {
                    transactionEnquiry.Status = (byte)TransactionEnquiryStatus.ReleaserReply;
                    
                    _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);

                    model.UserCode = GetReplayUserCode(model.TransactionEnquiryId);
                }

                AcTransactionEnquiryReply enquiryReply = _mapper.Map<AcTransactionEnquiryReply>(model);
                _unitOfWork.TransEnquiryReplyRepo.Add(enquiryReply);

                // A lookup that found no one gives 0, and the user code is still queued for
                // notification.
                usersToNotify.Add(model.UserCode.GetValueOrDefault());
                //سنقوم بالإشعار 
            }
            #endregion
            else if (transactionEnquiry.Status == (byte)TransactionEnquiryStatus.AccountantReply)
            {
                transactionEnquiry.Status = (byte)TransactionEnquiryStatus.ReleaserReply;
                _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);

                // Fills the acting user's own reply row, the empty row that an earlier step
                // created for them.
                AcTransactionEnquiryReply transEnquiryReply = _unitOfWork.TransEnquiryReplyRepo.GetByUserCode(ApplicationContext.ConnectionManager.ActionBy, model.TransactionEnquiryId);
                transEnquiryReply.ReplyContent = model.ReplyContent;
                transEnquiryReply.ModificationDate = clientDateTime;
                transEnquiryReply.ModifiedBy = ApplicationContext.ConnectionManager.ActionBy;
                transEnquiryReply.ModificationDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime, 0);

                _unitOfWork.TransEnquiryReplyRepo.Edit(transEnquiryReply);

                //الرد المعتمد منه
                model.ReplyContent = null;
                model.UserCode = GetReplayUserCode(model.TransactionEnquiryId);
                AcTransactionEnquiryReply transactionEnquiryReply = _mapper.Map<AcTransactionEnquiryReply>(model);
                _unitOfWork.TransEnquiryReplyRepo.Add(transactionEnquiryReply);

                usersToNotify.Add(model.UserCode.GetValueOrDefault());
            }
            else if (transactionEnquiry.Status == (byte)TransactionEnquiryStatus.ReleaserReply)
            {
                AcTransactionEnquiryReply transEnquiryReply = _unitOfWork.TransEnquiryReplyRepo.GetByUserCode(ApplicationContext.ConnectionManager.ActionBy, model.TransactionEnquiryId);
                transEnquiryReply.ReplyContent = model.ReplyContent;
                transEnquiryReply.ModificationDate = clientDateTime;
                transEnquiryReply.ModifiedBy = ApplicationContext.ConnectionManager.ActionBy;
                transEnquiryReply.ModificationDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime, 0);

                _unitOfWork.TransEnquiryReplyRepo.Edit(transEnquiryReply);
                

                // model.Status carries the releaser's choice: forward to the authority given in
                // ACAuthorityCode, or forward to the penalty department's manager.
                if (model.Status == (byte)TransactionEnquiryStatus.ReleaserForwardResponse)
                {
                    transactionEnquiry.Status = (byte)TransactionEnquiryStatus.ReleaserForwardResponse;
                    _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);
                    // This replaces, rather than adds to, the list of users to notify, using all
                    // users of the chosen authority.
                    usersToNotify = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUserCodeList(model.ACAuthorityCode);
                }
                else if (model.Status == (byte)TransactionEnquiryStatus.CEOForwardResponse)
                {
                    transactionEnquiry.Status = (byte)TransactionEnquiryStatus.CEOForwardResponse;
                    _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);

                    int? departCode = _unitOfWork.DepartmentRepo.GetDepartmentMangetCode(transactionEnquiry.PenaltyDepartmentCode);

                    model.UserCode = _unitOfWork.SecurityUserRepo.GetSecurityUserCodeByEmp(departCode);
                    model.ReplyContent = null;

                    // A reply row is added and the manager is notified only when a user code
                    // greater than 0 was found for the department manager.
                    if (model.UserCode > 0)
                    {
                        AcTransactionEnquiryReply enquiryReply = _mapper.Map<AcTransactionEnquiryReply>(model);
                        _unitOfWork.TransEnquiryReplyRepo.Add(enquiryReply);
                        usersToNotify.Add(model.UserCode.GetValueOrDefault());
                    }
                }
            }
            else if (transactionEnquiry.Status == (byte)TransactionEnquiryStatus.CEOForwardResponse)
            {
                transactionEnquiry.Status = (byte)TransactionEnquiryStatus.CEOReply;
                _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);


                AcTransactionEnquiryReply transEnquiryReply = _unitOfWork.TransEnquiryReplyRepo.GetByUserCode(ApplicationContext.ConnectionManager.ActionBy, model.TransactionEnquiryId);
                transEnquiryReply.ReplyContent = model.ReplyContent;
                transEnquiryReply.ModificationDate = clientDateTime;
                transEnquiryReply.ModifiedBy = ApplicationContext.ConnectionManager.ActionBy;
                transEnquiryReply.ModificationDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime, 0);

                _unitOfWork.TransEnquiryReplyRepo.Edit(transEnquiryReply);

                // After the CEO replies, every user of the authority given in ACAuthorityCode is
                // notified.
                usersToNotify = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUserCodeList(model.ACAuthorityCode);
            }
            else if (transactionEnquiry.Status == (byte)TransactionEnquiryStatus.ReleaserForwardResponse
                || transactionEnquiry.Status == (byte)TransactionEnquiryStatus.CEOReply)
            {
                // Final step: the reply is sent back to the enquiry's creator (model.CreatedBy),
                // and no notification list is built.
                transactionEnquiry.Status = (byte)TransactionEnquiryStatus.CompleteResponse;
                _unitOfWork.TransEnquiryRepo.Edit(transactionEnquiry);

                model.UserCode = model.CreatedBy;

                if (model.UserCode > 0)
                {
                    var transactionEnquiryReply = _mapper.Map<AcTransactionEnquiryReply>(model);
                    _unitOfWork.TransEnquiryReplyRepo.Add(transactionEnquiryReply);
                }

            }

            // The enquiry changes are committed here, before the notification steps, each of which
            // commits separately afterwards.
            _unitOfWork.Commit();

            // For a model still marked New, the notification is keyed by the transaction code;
            // otherwise it is keyed by the enquiry id.
            int endOrder = model.Status == (byte)TransactionEnquiryStatus.New ? transactionEnquiry.TransactionCode : model.TransactionEnquiryId;

            _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(endOrder, model.UserAuthorityCode, 160);

            _unitOfWork.Commit();

            if (usersToNotify.Count > 0)
            {
                // The email body is built only when someone is to be notified.
                var mailValue = GetEmailTemplate(transactionEnquiry.TransactionCode);
                TelleTorHelper.SendNotificationToUser(_unitOfWork, usersToNotify, model.TransactionEnquiryId, mailValue, model.NotificationUrl);
                _unitOfWork.Commit();
            }
            return true;
        }

        /// <summary>
        /// Picks the user who must answer next, based on the enquiry's status and its authority's
        /// level, and returns 0 when no rule matches. For level 2 with status 1, the answer comes
        /// from the manager of the authority's department. For status 2, or for level 1 with status
        /// 1, it comes from a user holding the kind-1 authority of the open main location.
        /// </summary>
        public int GetReplayUserCode(int transactionEnquiryId)
        {
            //العثور على المعلومات مباشرة إلى جهاز الاستقبال
            AcTransactionEnquiry transEnquiry = _unitOfWork.TransEnquiryRepo.GetById(transactionEnquiryId);
            // Read after GetById without a null check, so the enquiry must exist.
            int authorityCode = transEnquiry.AuthorityCode;

            //العثور معلومات الصلاحية 
            AC_Authority transEnquiryAuthority = _unitOfWork.Repository<AC_Authority>().GetById(authorityCode);
            int usercode = 0;


            // A missing level is treated as 1, and the value is written onto the loaded authority
            // object.
            if (transEnquiryAuthority.AuthorityLevel is null)
                transEnquiryAuthority.AuthorityLevel = 1;

            if (transEnquiryAuthority.AuthorityLevel == 2 && transEnquiry.Status == 1)
            {
                int? departmentCode = _unitOfWork.DepartmentRepo.GetDepartmentMangetCode(transEnquiryAuthority.DepartmentCode);
                usercode = _unitOfWork.SecurityUserRepo.GetSecurityUserCodeByEmp(departmentCode);

            }
            else if (transEnquiry.Status == 2
                || (transEnquiryAuthority.AuthorityLevel == 1 && transEnquiry.Status == 1))
            {
                //معرفة نوع المركز الرئيسي المعني بتحديد الاعتماد
                byte locationCode = _unitOfWork.Repository<Location>().GetAllQueryable().Where(p => p.Closed == false && p.IsMain == true).Select(s => s.LocationCode).FirstOrDefault();
                //احضار الصلاحية المعتلدة على هذا النوع 
                int authorityCodeUser = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(locationCode, 1);

                //معرفة صاحب هذه الصلاحية 
                usercode = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUserCode(new List<int>() { authorityCodeUser });

            }

            return usercode;

        }
        private EmailTemplateDto GetEmailTemplate(int transactionCode)
        {
            // Builds the notification email from one fixed template. The transaction's summary,
            // read in the current language, fills the fields, and the template body is then
            // rendered through RazorParse with them.
            const int templateCode = (int)SharedKernel.TelleTor.EmailTemplateCodes.AllTransactionNotifications;
            TransactionMinDetailModel transactionMinDetailModel =
                _unitOfWork.TransactionRepo.GetTransactionMinDetail(transactionCode, ApplicationContext.AppConfiguration.IsArabicLanguage);
            EmailTemplateModel emailTemplateModel = _unitOfWork.CommonRepo.GetEmailTemplate(templateCode);

            var emailTemValue = _mapper.Map<EmailTemplateDto>(emailTemplateModel);

            var transactionFields = new TransactionFields();
            transactionFields.TransactionEncode = transactionMinDetailModel.TransactionEncode;
            transactionFields.ReleaseAuthority = transactionMinDetailModel.AuthorityName;
            // Formats the date as year-month-day; for example, 5 March 2024 becomes "2024-03-05".
            transactionFields.TransactionDate = transactionMinDetailModel.TransactionDate.ToString("yyyy-MM-dd");
            transactionFields.PriorityDegree = transactionMinDetailModel.PriorityDegreeName;
            transactionFields.TransactionKind = transactionMinDetailModel.IsExternal
                ? AdminCommRes.MsgExternal : AdminCommRes.MsgInternal;
            transactionFields.Subject = transactionMinDetailModel.Subject;
            transactionFields.Body = transactionMinDetailModel.Body;

            emailTemValue.Body = emailTemValue.Body.RazorParse(transactionFields);
            return emailTemValue;
        }

        /// <summary>
        /// Like GetPrepareTransEnquiryReplyForSave, but with no status check, the enquiry's own
        /// reply is always listed first. Each reply row's user is then loaded with a separate
        /// lookup.
        /// </summary>
        public List<Models.TelleTor.AdminComm.Reply> TransactionReplyDetails(int? transactionEnquiryId)
        {
            List<Models.TelleTor.AdminComm.Reply> replyDetails = new List<Models.TelleTor.AdminComm.Reply>();
            AcTransactionEnquiry transactionEnquiry = _unitOfWork.TransEnquiryRepo.GetById(transactionEnquiryId.GetValueOrDefault());

            Models.TelleTor.AdminComm.Reply rep = new Reply();
            SecurityUser securityUser = _unitOfWork.SecurityUserRepo.GetSecurityUser(transactionEnquiry.AuthorityUserCode.GetValueOrDefault());
            rep.ReplyContent = transactionEnquiry.ReplyContent;
            rep.SecurityUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? securityUser.Arabic_Name : securityUser.Name;
            rep.ReplyDate = transactionEnquiry.ModificationDate.HasValue ? transactionEnquiry.ModificationDate : transactionEnquiry.CreationDate;
            replyDetails.Add(rep);

            List<AcTransactionEnquiryReply> transactionEnquiryReply =
                _unitOfWork.TransEnquiryReplyRepo.GetByEnquiryId(transactionEnquiryId.GetValueOrDefault());

            foreach (var item in transactionEnquiryReply)
            {
                Models.TelleTor.AdminComm.Reply enquiryReply = new Reply();
                SecurityUser user = _unitOfWork.SecurityUserRepo.GetSecurityUser(item.UserCode);
                enquiryReply.ReplyContent = item.ReplyContent;
                enquiryReply.SecurityUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? user.Arabic_Name : user.Name;
                enquiryReply.ReplyDate = item.ModificationDate.HasValue ? item.ModificationDate : item.CreationDate;
                replyDetails.Add(enquiryReply);
            }

            return replyDetails;
        }
        /// <summary>
        /// The enquiries the dashboard's reply search finds for the user, newest first unless a
        /// sort is given.
        /// </summary>
        public PagingResult<TransactionEnquiryGridDto> GetTransEnquiryReplySerch(TransactionSearch search, int? userCode)
        {
            // The default sort is applied only when the request carries none.
            search.PagingRequest.Sort ??= [new SortObject { ColumnName = "CreationDate", SortDirection = SortDirection.Descending }];
            // Delegates the search to a new dashboard service that shares this unit of work and
            // mapper, then builds the grid rows and pages the result.
            return ToEnquiryGrid(new AdminCommDashboardAppService(_unitOfWork, _mapper).GetTransEnquiryForReplySearch(search, 0, userCode))
                .ToPagingResult(search.PagingRequest);
        }

        /// <summary>
        /// The enquiries of the transaction (of all, without a code) sent to the caller's
        /// authorities, newest first unless a sort is given.
        /// </summary>
        public PagingResult<TransactionEnquiryGridDto> GetTransEnquiryByAuthority(TransEnquirySearch search)
        {
            // Materialised to a list first, so the Contains filter below can use it inside the
            // enquiry query.
            var myAuthorities = _unitOfWork.SecurityUserAuthorityRepo.GetAllQueryable()
                .Where(p => p.SecurityUserCode == ApplicationContext.ConnectionManager.ActionBy && !p.IsDeleted).Select(p => p.AuthorityCode).ToList();
            search.PagingRequest.Sort ??= [new SortObject { ColumnName = "CreationDate", SortDirection = SortDirection.Descending }];
            // A null TransactionCode skips the first filter and matches every transaction.
            return ToEnquiryGrid(_unitOfWork.TransEnquiryRepo.GetAllQueryable()
                    .Where(p => search.TransactionCode == null || p.TransactionCode == search.TransactionCode)
                    .Where(p => myAuthorities.Contains(p.AuthorityCode)))
                .ToPagingResult(search.PagingRequest);
        }

        /// <summary>
        /// Builds each grid row as a projection in the query. The authority and user names come
        /// from subqueries in the current language, and isArabic is read once before the query is
        /// built.
        /// </summary>
        private IQueryable<TransactionEnquiryGridDto> ToEnquiryGrid(IQueryable<AcTransactionEnquiry> enquiries)
        {
            var authorities = _unitOfWork.AuthorityRepo.GetAllQueryable();
            var users = _unitOfWork.SecurityUserRepo.GetAllQueryable();
            bool isArabic = ApplicationContext.AppConfiguration.IsArabicLanguage;
            // Rows with no matching authority or user get a null name.
            return enquiries.Select(p => new TransactionEnquiryGridDto
            {
                TransactionEnquiryId = p.TransactionEnquiryId,
                TransactionCode = p.TransactionCode,
                AuthorityCode = p.AuthorityCode,
                Content = p.Content,
                Status = p.Status,
                CreationDate = p.CreationDate,
                PenaltyDepartmentCode = p.PenaltyDepartmentCode,
                AuthorityName = authorities.Where(a => a.AuthorityCode == p.AuthorityCode).Select(a => isArabic ? a.Arabic_Name : a.Name).FirstOrDefault(),
                ReplyContent = p.ReplyContent,
                AuthorityUserCode = p.AuthorityUserCode,
                AuthorityUserName = users.Where(u => u.SecurityUserCode == p.AuthorityUserCode).Select(u => isArabic ? u.Arabic_Name : u.Name).FirstOrDefault(),
                LastUserCode = p.TransactionEnquiryReplies.OrderByDescending(r => r.TransEnquiryReplyId).Select(r => (int?)r.UserCode).FirstOrDefault(),
                TransactionSubject = p.TransactionNavigation.Subject
            });
        }

        /// <summary>
        /// Follows a notification to its enquiry, then to that enquiry's transaction, and returns
        /// the transaction's serial. A notification with no entity code is looked up as enquiry 0.
        /// </summary>
        public int? GetTransactionSerial(int notificationCode)
        {
            int? transEnquiryCode = _unitOfWork.NotificationRepo.GetNotificationEntityCode(notificationCode);
            int transactionCode = _unitOfWork.TransEnquiryRepo.GetTransCodeByEnquiryCode(transEnquiryCode.GetValueOrDefault());
            return _unitOfWork.TransactionRepo.GetTransactionSerial(transactionCode);
        }

    }
}
