/*
 * Serves the transaction-flow screen: it builds the view data for an opened transaction, lists the
 * transaction's history, receiving authorities, copies and replies, and adds, refers, edits and
 * deletes replies. All reads go through the IUnitOfWork and IMapper that are also handed to the
 * base TransactionAppService. The three save paths (Save, SaveReferralReply and SaveAC) commit
 * several times inside one ReadCommitted TransactionScope and collect the audit records of each
 * commit. They log those records after the scope and only then send e-mail, so an exception inside
 * the scope means no mail goes out. The ACPendingOnOneAuthority config parameter chooses between a
 * single-holder rule and a per-receiver rule, both for who may reply and for whom a reply may go
 * to.
 */
using AutoMapper;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.UnitOfWork;
using LoggingDB;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.BLL;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Helper;
using SharedKernel.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Transactions;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using BLL.TelleTor.Helper;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Model;
using Models.TelleTor;
using Models.TelleTor.Resource;

namespace BLL.TelleTor.AppService.AdminComm
{
    /// <summary>
    /// TransactionFlowAppService Class
    /// </summary>
    /// <seealso cref="BLL.TelleTor.AppService.AdminComm.TransactionAppService" />
    /// <seealso cref="BLL.TelleTor.IAppService.AdminComm.ITransactionFlowAppService" />
    public class TransactionFlowAppService : TransactionAppService, ITransactionFlowAppService
    {
        /// <summary>
        /// Holds the same unit of work that the base class receives. Every read and write in this
        /// class goes through it, except the background receipt update. Changes staged by a
        /// repository call here are saved by whichever Commit or CommitTransaction runs next on it.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// Maps in both directions. Save DTOs become AcTransactionReply and AcTransactionHistory
        /// entities, and stored replies, authorities and templates become DTOs for the views.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionFlowAppService"/> class
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="mapper">The mapper.</param>
        public TransactionFlowAppService(IUnitOfWork unitOfWork, IMapper mapper) : base(unitOfWork, mapper)
        {
            // Both dependencies also go to the base constructor; these references serve this
            // class's own members.
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        #region Method Public

        /// <summary>
        /// Prepares the open index.
        /// </summary>
        /// <param name="search">The search.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public TransactionFlowPrepareIndexDto PrepareOpenIndex(TransactionFlowSearch search, DateTime dateTime)
        {
            // Reads come first. The writes on the way are the read mark on the notification and
            // the receipt of the copy images; they are staged on the shared unit of work and saved
            // by the single Commit before the return.
            TransactionFlowPrepareIndexDto viewModel = new TransactionFlowPrepareIndexDto();
            // A null TransactionCode becomes 0 here and in every later lookup in this method, so
            // the whole view is built for transaction 0.
            viewModel.TransactionDetailDto = GetTransactionDetails(search.TransactionCode.GetValueOrDefault());
            // True when any enquiry on this transaction has Status 0. Any is translated into the
            // query, so no enquiry rows are loaded.
            viewModel.IsHaveOpenEnquiry = _unitOfWork.TransEnquiryRepo.GetAllQueryable().Where(e => e.TransactionCode == search.TransactionCode)
                                                              .Where(r => r.Status == 0)
                                                              .Any();
            // The returned task is discarded, so this method goes on without waiting. The receipt
            // row is saved by the background unit of work's own Commit, not by the Commit at the
            // end of this method.
            _ = UpdateTransactionHistoryReceiving(search, dateTime);
            // Unlike IsHaveOpenEnquiry above, this flag does not filter on Status.
            viewModel.IsHaveEnquiry = _unitOfWork.TransEnquiryRepo.CheckTransHaveEnquiry(search.TransactionCode.GetValueOrDefault());

            viewModel.OpenEnquiryTab = false;
            // With a NotificationCode, that notification is marked read by
            // ConnectionManager.ActionBy at dateTime. The enquiry tab opens first only when the
            // notification's type code equals AcNewEnquiry; without a code the tab flag stays
            // false.
            if (search.NotificationCode.HasValue)
            {
                _unitOfWork.NotificationRepo.MarkAsRead(search.NotificationCode.GetValueOrDefault(), ConnectionManager.ActionBy, dateTime);
                int notificationType = _unitOfWork.NotificationRepo.GetNotificationTypeCodeByCode(search.NotificationCode.GetValueOrDefault());
                // A notification type code is compared with an EmailTemplateCodes value cast to
                // int. This match only works while both lists give this case the same number.
                if (notificationType == (int)EmailTemplateCodes.AcNewEnquiry)
                {
                    viewModel.OpenEnquiryTab = true;
                }
            }
            // Uses the same related-transaction lookup as GetIncomingTransactionRelated, but only
            // asks whether any row exists. Its search object also leaves UserAuthorityCode unset.
            viewModel.IsThereTransactionRelated = CheckIncomingTransactionRelated(search, dateTime);

            // When the transaction has copy images, they are marked received for the user's
            // authorities at dateTime. The flag is returned either way so the view knows whether
            // copies exist.
            bool isHaveTransactionImage = _unitOfWork.TransactionAuthorityImageRepo.CheckTransHaveImage(search.TransactionCode.GetValueOrDefault());
            viewModel.IsHaveTransactionImage = isHaveTransactionImage;
            if (isHaveTransactionImage)
            {
                _unitOfWork.TransactionAuthorityImageRepo.ReceivingTransactionAuthorityImage(search.TransactionCode.GetValueOrDefault(), dateTime, ConnectionManager.ActionBy, search.UserAuthorities);
            }
            // Departments are listed for the search's location; a null LocationCode lists those of
            // location 0.
            viewModel.Departments = _unitOfWork.DepartmentRepo.GetDepartments(search.LocationCode.GetValueOrDefault(), DropDownTextKinds.General);
            // Saves the read mark and the receipt of the copies.
            _unitOfWork.Commit();
            return viewModel;
        }

        /// <summary>
        /// Gets the incoming transaction related.
        /// </summary>
        /// <param name="searchTransFlow">The search trans flow.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public List<TransactionGridDto> GetIncomingTransactionRelated(TransactionFlowSearch searchTransFlow, DateTime dateTime)
        {
            // Turns the flow search into the search object used by GetTransactionRelated. A null
            // SrchACMode or UserAuthorityCode becomes its type's default.
            var search = new TransactionSearch
            {
                MyAuthoritiesIdz = searchTransFlow.UserAuthorities,
                LocationCode = searchTransFlow.LocationCode,
                SrchACMode = searchTransFlow.SrchACMode.GetValueOrDefault(),
                UserAuthorityCode = searchTransFlow.UserAuthorityCode.GetValueOrDefault(),
            };

            // The user authority code goes in twice, inside the search and as its own argument.
            // ToList runs the lookup and returns every row.
            return GetTransactionRelated(searchTransFlow.TransactionCode.GetValueOrDefault(), search, dateTime, searchTransFlow.UserAuthorityCode).ToList();
        }

        /// <summary>
        /// Gets the transaction histories.
        /// </summary>
        /// <param name="transactionCode">The transaction code.</param>
        /// <returns></returns>
        public List<TransactionHistoryDetailDto> GetTransactionHistories(int transactionCode)
        {
            // Rows are ordered by TransactionHistoryCode, not by ChangeDate.
            // AppConfiguration.IsArabicLanguage is read while the query is built and picks the
            // Arabic_Name or Name column for every row at once. A null Comment is returned as an
            // empty string and a null IsRecieved as false.
            return _unitOfWork.Repository<AcTransactionHistory>().GetAllQueryable().Where(p => p.TransactionCode == transactionCode).OrderBy(a => a.TransactionHistoryCode).Select(x => new TransactionHistoryDetailDto
            {
                TransactionStatusName = AppConfiguration.IsArabicLanguage ? x.TransactionStatusCodeNavigation.Arabic_Name : x.TransactionStatusCodeNavigation.Name,
                AuthorityReleaseName = AppConfiguration.IsArabicLanguage ? x.AC_AuthorityRelease.Arabic_Name : x.AC_AuthorityRelease.Name,
                AuthorityExportName = AppConfiguration.IsArabicLanguage ? x.AC_AuthorityExport.Arabic_Name : x.AC_AuthorityExport.Name,
                ChangedByName = AppConfiguration.IsArabicLanguage ? x.ChangedByNavigation.Arabic_Name : x.ChangedByNavigation.Name,
                ChangeDate = x.ChangeDate,
                Comment = x.Comment ?? string.Empty,
                IsRecieved = x.IsRecieved ?? false,
                RecievedByName = AppConfiguration.IsArabicLanguage ? x.RecievedByNavigation.Arabic_Name : x.RecievedByNavigation.Name,
                ReceivingDate = x.ReceivingDate
            }).ToList();
        }

        /// <summary>
        /// Gets the transaction authorities.
        /// </summary>
        /// <param name="transactionCode">The transaction code.</param>
        /// <returns></returns>
        public List<TransactionAuthorityDetailDto> GetTransactionAuthorities(int transactionCode)
        {
            // No ordering is applied, so the authorities come back in whatever order the database
            // returns them.
            return _unitOfWork.Repository<AcTransactionAuthority>().GetAllQueryable()
                                 .Where(p => p.TransactionCode == transactionCode)
                                 .Select(p => new TransactionAuthorityDetailDto
                                 {
                                     AuthorityName = AppConfiguration.IsArabicLanguage ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                                     ActionTypeName = AppConfiguration.IsArabicLanguage ? p.ActionTypeCodeNavigation.Arabic_Name : p.ActionTypeCodeNavigation.Name,
                                     NeedReply = p.NeedReply,
                                     AuthorityCode = p.AuthorityCode
                                 }).ToList();
        }


        /// <summary>
        /// Gets the transaction authority image for transaction flow.
        /// </summary>
        /// <param name="transactionCode">The transaction code.</param>
        /// <returns></returns>
        public List<TransactionAuthorityImageForTransFlowDto> GetTransactionAuthorityImageForTransactionFlow(int transactionCode)
        {
            // Both language forms of the receiver and sender names are returned. The caller can
            // therefore choose the language, unlike the other lists here, which choose it from
            // AppConfiguration.
            return _unitOfWork.Repository<TransactionAuthorityImage>().GetAllQueryable().Include(p => p.AuthorityCodeNavigation).Include(p => p.SendImageByNavigation).Where(p => p.TransactionCode == transactionCode).Select(p => new TransactionAuthorityImageForTransFlowDto
            {
                RecieverAuthority = new Models.TelleTor.AdminComm.BasicData.AuthorityDetailDto
                {
                    Name = p.AuthorityCodeNavigation.Name,
                    Arabic_Name = p.AuthorityCodeNavigation.Arabic_Name
                },
                SenderSecurityUser = new SecurityUserDetailDto
                {
                    Name = p.SendImageByNavigation.Name,
                    Arabic_Name = p.SendImageByNavigation.Arabic_Name,
                },
                SendImageDate = p.SendImageDate,

            }).ToList();
        }

        /// <summary>
        /// Contents the replies.
        /// </summary>
        /// <param name="searchTransFlow">The search trans flow.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public TransactionDetailDto ContentReplies(TransactionFlowSearch searchTransFlow, DateTime dateTime)
        {
            // A null TransactionCode becomes 0 for the details lookup. The reply query, however,
            // filters on the nullable code itself.
            int transactionCode = searchTransFlow.TransactionCode.GetValueOrDefault();
            TransactionDetailDto viewModel = GetTransactionDetails(transactionCode);

            // The config value is turned into a bool with Convert.ToBoolean. A null value reads as
            // false, and text other than a Boolean literal throws FormatException.
            bool viewRepliesOfOtherAuthorities = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACViewRepliesOfOtherAuthorities)));
            var replies = GetTransactionReplies(searchTransFlow, viewRepliesOfOtherAuthorities);

            // Bodies are rebuilt in memory after the query has run. GetReplyBody makes two lookups
            // for every templated reply whose AuthorityContent is still null, so ten such replies
            // cost twenty extra reads.
            replies.ForEach(x =>
            {
                x.ReplyBody = GetReplyBody(x);
            });

            viewModel.TransactionReplies = replies;
            return viewModel;
        }
        #endregion

        #region Method Private

        /// <summary>
        /// Updates the transaction history receiving.
        /// </summary>
        /// <param name="search">The search.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        private async Task UpdateTransactionHistoryReceiving(TransactionFlowSearch search, DateTime dateTime)
        {
            // The authority list and the branch connection string are captured on the calling
            // thread. ConnectionManager.ActionBy, by contrast, is read inside the background work.
            List<int?> myAuthoritiesIdz = search.UserAuthorities;
            
            var branchConnectionString = ConnectionManager.BranchConnectionString;
            // The work runs on its own TelleTorContext and UnitOfWork built from the branch
            // connection string. It does not share the request's _unitOfWork, so the background
            // write is kept apart from any changes tracked on the main unit of work.
            await Task.Run(() =>
            {
                using TelleTorContext context = new TelleTorContext(branchConnectionString);
                using UnitOfWork unitOfWork = new UnitOfWork(context);
                // The history row carries receipt data only. It uses the current clock through
                // DateTime.Now and its Hijri form, not the dateTime argument. The repository's
                // UpdateTransactionHistoryReceiving gets it together with the user's authorities.
                AcTransactionHistory transactionHistory = new AcTransactionHistory
                {
                    TransactionCode = search.TransactionCode.GetValueOrDefault(),
                    IsRecieved = true,
                    RecievedBy = ConnectionManager.ActionBy,
                    ReceivingDate = DateTime.Now,
                    ReceivingDateHijri = DateUtilities.ConvertDateToHijri(DateTime.Now)
                };
                unitOfWork.TransactionRepo.UpdateTransactionHistoryReceiving(transactionHistory, myAuthoritiesIdz);
                // This saves through the private unit of work. The using declarations then dispose
                // that unit of work and its context when the lambda ends.
                unitOfWork.Commit();
            });
        }


        /// <summary>
        /// Checks the incoming transaction related.
        /// </summary>
        /// <param name="searchFlow">The search flow.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public bool CheckIncomingTransactionRelated(TransactionFlowSearch searchFlow, DateTime dateTime)
        {
            // Builds its search without UserAuthorityCode and answers only yes or no.
            // PrepareOpenIndex uses it for its IsThereTransactionRelated flag.
            var search = new TransactionSearch
            {
                MyAuthoritiesIdz = searchFlow.UserAuthorities,
                LocationCode = searchFlow.LocationCode,
                SrchACMode = searchFlow.SrchACMode.GetValueOrDefault()
            };

            return GetTransactionRelated(searchFlow.TransactionCode.GetValueOrDefault(), search, dateTime, searchFlow.UserAuthorityCode).Any();
        }

        /// <summary>
        /// Gets the transaction replies.
        /// </summary>
        /// <param name="searchFlow">The search flow.</param>
        /// <param name="viewRepliesOfOtherAuthorities">if set to <c>true</c> [view replies of other authorities].</param>
        /// <returns></returns>
        public List<TransactionReplyForTransFlowDto> GetTransactionReplies(TransactionFlowSearch searchFlow, bool viewRepliesOfOtherAuthorities)
        {
            // Sorted by CreationDate ascending, so the oldest reply comes first.
            return GetTransactionRepliesIQueryable(searchFlow, viewRepliesOfOtherAuthorities).OrderBy(x => x.CreationDate).ToList();
        }

        /// <summary>
        /// Gets the paging transaction replies.
        /// </summary>
        /// <param name="searchFlow">The search flow.</param>
        /// <returns></returns>
        public PagingResult<TransactionReplyForTransFlowDto> GetPagingTransactionReplies(TransactionFlowPagingSearch searchFlow)
        {
            // Here the visibility flag comes from the paging search itself, not from the
            // ACViewRepliesOfOtherAuthorities config parameter, so the caller must set it.
            IQueryable<TransactionReplyForTransFlowDto> iqTransactionReplies = GetTransactionRepliesIQueryable(searchFlow, searchFlow.ViewRepliesOfOtherAuthorities);
            // With no sort from the client, replies are sorted ascending by the DTO property named
            // CreationDate. The sort is written into the caller's PagingRequest, so the caller
            // sees it afterwards.
            if (searchFlow.PagingRequest.Sort == null)
            {
                var sortObjects = new[] { new SortObject { ColumnName = "CreationDate", SortDirection = SortDirection.Ascending } };
                searchFlow.PagingRequest.Sort = sortObjects;
            }
            // The query stays an IQueryable up to this point, so ToPagingResult can apply the sort
            // and the page in the database.
            return iqTransactionReplies.ToPagingResult(searchFlow.PagingRequest);
        }

        /// <summary>
        /// Gets the reply body.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        private string GetReplyBody(TransactionReplyForTransFlowDto model)
        {
            // Only a templated reply whose AuthorityContent is still null is rebuilt. The stored
            // body becomes the authority content, and the template is rendered again with the
            // export authority's name. Example: template 5, AuthorityContent null and body "text"
            // end with AuthorityContent "text" and template 5's body rendered with that content.
            // Only the DTO changes; nothing is saved. When the template is not found,
            // AuthorityContent is still set and the body is kept.
            if (model.TransactionTemplateCode.HasValue && model.AuthorityContent == null)
            {
                model.AuthorityContent = model.ReplyBody;
                AC_Authority authority = _unitOfWork.AuthorityRepo.GetById(model.ExportAuthorityCode);
                var transactionTemplate = _unitOfWork.Repository<AcTransactionTemplate>().GetById(model.TransactionTemplateCode.GetValueOrDefault());
                if (transactionTemplate != null)
                {
                    model.ReplyBody = transactionTemplate.Body.RazorParse(new TransactionContentFields
                    {
                        Authority = AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name,
                        AuthorityContent = model.AuthorityContent
                    });
                }
            }
            return model.ReplyBody;
        }
        #endregion

        #region Action

        /// <summary>
        /// Gets the prepare to save.
        /// </summary>
        /// <param name="transactionCode">The transaction code.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="locationCode">The location code.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="isAC">if set to <c>true</c> [is ac].</param>
        /// <param name="userAuthorityCode">The user authority code.</param>
        /// <returns></returns>
        public TransactionFlowPrepareSaveDto GetPrepareToSave(int transactionCode, int? id, byte locationCode, DateTime dateTime, bool isAC = false, int userAuthorityCode = 0)
        {
            // Prepares the reply form. It lists the pending authorities and the authorities a
            // reply may go to. With an id it loads that reply for editing; otherwise it starts a
            // new reply prefilled for the chosen authority.
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
            TransactionFlowPrepareSaveDto viewModel = new TransactionFlowPrepareSaveDto();
            viewModel.PendingAuthorities = GetPendingAuthorities(transactionCode, isPendingOnOneAuthority);
            // In AC mode the pending entry matching userAuthorityCode is used, or 0 when there is
            // none. Otherwise the first pending authority is used, and First throws when the list
            // is empty.
            int authorityCode = isAC ? viewModel.PendingAuthorities.FirstOrDefault(x => x.AuthorityCode == userAuthorityCode)?.AuthorityCode ?? 0 : viewModel.PendingAuthorities.First().AuthorityCode.GetValueOrDefault();
            // id.HasValue is passed as isEdit, so editing also allows the New and Refused cases of
            // the multi-authority rules.
            viewModel.ReplyAuthorities = GetReplyAuthorities(transactionCode, authorityCode, id.HasValue, isPendingOnOneAuthority, ConnectionManager.ActionBy, locationCode);
            if (id.HasValue)
            {
                viewModel.TransactionReplyDto = _mapper.Map<TransactionReplyDto>(_unitOfWork.TransactionReplyRepo.GetById(id.GetValueOrDefault()));
                // When editing, notifications of types Reply and EnquiryReply tied to this reply
                // are marked read at dateTime. In AC mode only Reply is marked, and the reply's
                // own history is loaded as well.
                int[] markAsReadNotBoxTypeCodeArr = new[] { (int)NotificationTypes.Reply, (int)NotificationTypes.EnquiryReply };
                if (isAC)
                {
                    markAsReadNotBoxTypeCodeArr = new[] { (int)NotificationTypes.Reply };
                    viewModel.TransactionReplyHistories = GetTransReplayHistory(id.GetValueOrDefault());
                }
                MarkAsReadNotification(id.GetValueOrDefault(), markAsReadNotBoxTypeCodeArr, dateTime);
            }
            else
            {
                var replyDto = new TransactionReplyDto();
                replyDto.TransactionCode = transactionCode;
                replyDto.AuthorityCode = authorityCode;
                // Outside AC mode a new reply starts with the transaction's priority degree; in AC
                // mode it keeps the DTO default.
                if (!isAC)
                {
                    replyDto.PriorityDegreeCode = _unitOfWork.TransactionRepo.GetPriorityDegreeCodeByTransactionCode(transactionCode);
                }
                // When exactly one authority may receive the reply, it is preselected as the
                // export authority. With none or with several, ExportAuthorityCode keeps its
                // default.
                if (viewModel.ReplyAuthorities.Count == 1)
                {
                    replyDto.ExportAuthorityCode = viewModel.ReplyAuthorities.First().AuthorityCode.GetValueOrDefault();
                }
                viewModel.TransactionReplyDto = replyDto;
            }
            return viewModel;
        }

        /// <summary>
        /// Saves the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="isAdd">if set to <c>true</c> [is add].</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public bool Save(TransactionReplySaveDto model, bool isAdd, DateTime dateTime)
        {
            // Set before any commit so that every commit below runs with the base class's LogData
            // on the unit of work.
            _unitOfWork.LogData = LogData;
            GenerateStandardBodyAndAddHistory(model, dateTime);

            // Read before the new reply is added, so this is the code the repository reports for
            // the transaction before this save. A value of 0 skips the second notification update
            // below.
            int transactionLastReplyCode = _unitOfWork.TransactionReplyRepo.GetLastTransactionReplyCode(model.TransactionCode);

            AcTransactionReply transactionReply = _mapper.Map<AcTransactionReply>(model);
            List<AuditDataModel> listAuditData = new List<AuditDataModel>();
            bool isSendMail = false;
            EmailTemplateDto templateForGeneralAuth = new EmailTemplateDto();
            List<SecurityUser> lstUserToSendEmail = new List<SecurityUser>();

            // Every CommitTransaction below runs inside this one ReadCommitted scope with the
            // maximum timeout. If anything throws before Complete, disposing the scope rolls all
            // of them back. Async flow is enabled so the ambient transaction follows any await
            // inside.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout
            }, TransactionScopeAsyncFlowOption.Enabled))
            {
                // A priority degree sent with IsCeoAuthority set changes the transaction's
                // priority. Otherwise PriorityDegreeCode is not applied to the transaction here.
                if (model.IsCeoAuthority && model.PriorityDegreeCode != null)
                {
                    _unitOfWork.TransactionRepo.EditPriorty(model.TransactionCode, model.PriorityDegreeCode.GetValueOrDefault());
                }

                // Holds the history rows added by GenerateStandardBodyAndAddHistory, which adds
                // one row for an Approved reply. On add they travel on the new reply's navigation
                // collection; on edit the repository gets them as a separate list.
                List<AcTransactionHistory> transactionHistories = _mapper.Map<List<AcTransactionHistory>>(model.TransactionReplyHistories);

                if (isAdd)
                {
                    transactionReply.AcTransactionHistories = transactionHistories;
                    _unitOfWork.TransactionReplyRepo.Add(transactionReply);
                }
                else
                {
                    _unitOfWork.TransactionReplyRepo.Edit(transactionReply, transactionHistories);
                }
                // After this commit the reply has its TransactionReplyCode, which SaveFiles and
                // GetEmailTemplate use below. From here on, each commit's audit records are
                // gathered into listAuditData.
                listAuditData = _unitOfWork.CommitTransaction();

                model.TransactionCode = transactionReply.TransactionCode;

                // Saved so that the status can be put back once the location step is done. The
                // checks after that step use this saved value.
                int replyStatus = model.ReplyStatusCode;

                //Get location of both exported authority and authority.
                byte locOfAuthority = _unitOfWork.AuthorityRepo.GetLocationCode(model.AuthorityCode);
                byte locOfExportAuthority = _unitOfWork.AuthorityRepo.GetLocationCode(model.ExportAuthorityCode);

                //If authority and exported authority are not  in the same location.
                if (locOfAuthority != locOfExportAuthority)
                {
                    //Here when authority and exported authority are not in the same location.
                    //1- Include exprted authority as pending authority.
                    //2- Include the location of the export authority as relatd transaction location.

                    model.ReplyStatusCode = (int)TransactionReplyHistoryStatusCode.ToDepartment;

                    _unitOfWork.TransactionReplyRepo.AddExportAuthLocationToTrans(model.TransactionCode, model.ExportAuthorityCode);
                }
                model.ReplyStatusCode = replyStatus;

                // For any status but New, the transaction's notifications for the user's authority
                // are marked Approved. If an earlier reply was found (code above 0), its
                // notifications are marked as acted on too. A New reply leaves notifications
                // untouched.
                if (model.ReplyStatusCode != (int)TransactionReplyHistoryStatusCode.New)
                {
                    _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(model.TransactionCode, model.UserAuthorityCode, (int)UserActions.Approved);

                    if (transactionLastReplyCode > 0)
                    {
                        _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(transactionLastReplyCode, model.UserAuthorityCode);
                    }
                    // Audit records are appended from each commit, so the list covers every commit
                    // in the scope and is logged once at the end.
                    listAuditData.AddRange(_unitOfWork.CommitTransaction());
                }

                // Files go into a folder named by the reply code padded to seven digits, for
                // example reply 42 uses 0000042. Disk writes are not part of the TransactionScope,
                // so a later rollback does not remove them.
                SaveFiles(transactionReply.TransactionReplyCode, model.TransactionReplyFiles);
                if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Approved)
                {
                    model.NotificationUrl = model.NotificationUrl;

                    // An update request uses the UpdateRequestForGeneralAuth template and any
                    // other approved reply uses AcAddReplyToGeneralAuthorityOnly. Either one is
                    // filled from the reply's newest Approved history entry, which the first
                    // commit has just saved.
                    EmailTemplateCodes emailTemplateCode = model.IsUpdateRequest ? EmailTemplateCodes.UpdateRequestForGeneralAuth : EmailTemplateCodes.AcAddReplyToGeneralAuthorityOnly;
                    templateForGeneralAuth = GetEmailTemplate(transactionReply.TransactionReplyCode, (int)TransactionReplyHistoryStatusCode.Approved, emailTemplateCode);

                    // Recipients are the users of model.AuthorityExportCode. This is not
                    // ExportAuthorityCode: GenerateStandardBodyAndAddHistory may have set it to
                    // the main location's manager.
                    lstUserToSendEmail = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityExportCode });

                    // In-app notifications are written inside the scope and saved by the final
                    // commit. The e-mail for the same users is sent only after the scope
                    // completes.
                    SendNotificationToUser(model.TransactionCode, templateForGeneralAuth,
                       model.NotificationUrl, lstUserToSendEmail.Select(p => p.SecurityUserCode).ToList());
                }

                listAuditData.AddRange(_unitOfWork.CommitTransaction());

                scope.Complete();
            }
            // Reached only when the scope completed without an exception, so audit data is logged
            // only for work that was saved.
            _unitOfWork.LogSaveChangesData(listAuditData);

            // isSendMail reports that the Approved branch ran. SendMail's own result, false when
            // nobody is on the mailing list, is not used.
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Approved)
            {
                SendMail(model.TransactionCode, model.NotificationUrl, lstUserToSendEmail, templateForGeneralAuth);
                isSendMail = true;
            }

            return isSendMail;
        }


        /// <summary>
        /// Deletes the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <exception cref="DALTATO.Exceptions.CustomException">MsgCannotDeleteApprovedReply</exception>
        public void Delete(int id)
        {
            // Only a reply with ReplyStatusCode 1 may be deleted; any other status throws
            // CustomException with MsgCannotDeleteApprovedReply before anything changes. Single
            // throws when no reply has this id. Files and history rows are loaded with the reply
            // for the repository delete.
            _unitOfWork.LogData = LogData;
            AcTransactionReply transactionReply = _unitOfWork.TransactionReplyRepo.GetAllQueryable().Include(p => p.TransactionReplyFiles).Include(p => p.AcTransactionHistories).Single(p => p.TransactionReplyCode == id);
            if (transactionReply.ReplyStatusCode != 1)
            {
                throw new CustomException(AdminCommRes.MsgCannotDeleteApprovedReply);
            }
            _unitOfWork.TransactionReplyRepo.Delete(transactionReply);

            // The reply's folder is removed only after the commit succeeds, so a failed commit
            // leaves the files on disk.
            _unitOfWork.Commit();
            DeleteTransactionReplyFiles(id);
        }

        /// <summary>
        /// Gets the prepare referral reply.
        /// </summary>
        /// <param name="transactionReplyCode">The transaction reply code.</param>
        /// <param name="locationCode">The location code.</param>
        /// <param name="isMainLocation">if set to <c>true</c> [is main location].</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public TransFlowPrepareReferralReplyDto GetPrepareReferralReply(int transactionReplyCode, byte locationCode, bool isMainLocation, DateTime dateTime)
        {
            // Prepares the referral form for one reply. It chooses the reply targets, marks the
            // related notifications read, decides whether referral is allowed from this location
            // and makes sure a template is chosen.
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));

            TransFlowPrepareReferralReplyDto viewModel = new TransFlowPrepareReferralReplyDto();
            // All authorities are mapped. When ACPendingOnOneAuthority is off, this full list is
            // also the list of reply targets.
            viewModel.Authorities = _mapper.Map<List<AuthorityDto>>(_unitOfWork.AuthorityRepo.GetAll());
            TransactionReplyDetailDto model = GetReplyDetail(transactionReplyCode);


            // With one pending authority, the targets come from GetReplyAuthorities in edit mode.
            // They are the authorities the user may export to, except the reply's own authority.
            viewModel.ReplyAuthorities = isPendingOnOneAuthority ? GetReplyAuthorities(model.TransactionCode, model.AuthorityCode, true, true, ConnectionManager.ActionBy, locationCode)
                 : viewModel.Authorities;
            viewModel.IsPendingOnOneAuthority = isPendingOnOneAuthority;

            // Notifications of types ReferReply, Request, UpdateRequest and EnquiryReply tied to
            // this reply are marked read at dateTime.
            int[] markAsReadNotBoxTypeCodeArr = new[] { (int)NotificationTypes.ReferReply, (int)NotificationTypes.Request, (int)NotificationTypes.UpdateRequest, (int)NotificationTypes.EnquiryReply };
            MarkAsReadNotification(transactionReplyCode, markAsReadNotBoxTypeCodeArr, dateTime);

            // A transaction without related locations can always be referred. Otherwise referral
            // needs the reply's authority and export authority at the same location as
            // locationCode, or at different locations with the user at the main location. Example:
            // both at 2 with locationCode 2 gives true; authority at 2 and export at 3 with
            // isMainLocation false gives false.
            if (model.IsTransactionHasMultiLocation == false)
            {
                viewModel.CanReferralFromAC = true;
            }
            else
            {
                var authorityLocCode = _unitOfWork.AuthorityRepo.GetLocationCode(model.AuthorityCode);
                var exportAuthorityLocCode = _unitOfWork.AuthorityRepo.GetLocationCode(model.ExportAuthorityCode);
                viewModel.CanReferralFromAC = (authorityLocCode == exportAuthorityLocCode && authorityLocCode == locationCode) || (authorityLocCode != exportAuthorityLocCode && isMainLocation);
            }

            // A reply without a template gets the default ForReferals template. Its code is read
            // without a null check, so a default template must exist.
            if (!model.TransactionTemplateCode.HasValue)
            {
                var templateDto = _unitOfWork.TransactionTemplateRepo.GetDefaultByEmailTemplateTypeCode((int)EmailTemplateCodes.ForReferals);
                model.TransactionTemplateCode = templateDto.TransactionTemplateCode;
            }
            viewModel.TransactionReplyDto = model;
            return viewModel;
        }

        /// <summary>
        /// Saves the referral reply.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public bool SaveReferralReply(TransactionReplySaveDto model, DateTime dateTime)
        {
            // Saves a referral on an existing reply. It adds one history row, updates the reply
            // and the transaction's authorities and locations, marks the previous reply's
            // notifications as acted on, and notifies and mails the parties the status calls for.
            _unitOfWork.LogData = LogData;
            // Before anything is built, a ToDepartment referral is moved to the export
            // department's delegate when GetDelegatedAuthority finds one for dateTime. The
            // history, the transaction links and the notifications below therefore all name the
            // delegate.
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
            {
                int? delegatedAuthority = GetDelegatedAuthority(model.ExportAuthorityCode, dateTime);
                if (delegatedAuthority.HasValue)
                {
                    model.ExportAuthorityCode = delegatedAuthority.GetValueOrDefault();
                }
            }

            // Read before the referral is written, like the same lookup in Save.
            int transactionLastReplyCode = _unitOfWork.TransactionReplyRepo.GetLastTransactionReplyCode(model.TransactionCode);

            EmailTemplateDto templateForGeneralAuth = null, templateForReplyExportingAuthority = null, templateForCaller = null;

            // Release is credited to ACAuthorityCode. Export goes to the (possibly delegated)
            // export authority for ToDepartment and to the reply's own authority for any other
            // status.
            TransactionHistoryDto transactionHistory = new TransactionHistoryDto
            {
                TransactionCode = model.TransactionCode,
                TransactionStatusCode = model.ReplyStatusCode,
                ChangedBy = ConnectionManager.ActionBy,
                ChangeDate = dateTime,
                ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                Comment = model.Comment,
                AuthorityReleaseCode = model.ACAuthorityCode,
                AuthorityExportCode = model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment ? model.ExportAuthorityCode : model.AuthorityCode,
            };
            model.TransactionReplyHistories.Add(transactionHistory);

            AcTransactionReply transactionReply = _mapper.Map<AcTransactionReply>(model);
            List<AuditDataModel> listAuditData = new List<AuditDataModel>();
            bool isSendMail = false;
            List<SecurityUser> sideAToSendEmail = new List<SecurityUser>();
            List<SecurityUser> sideBToSendEmail = new List<SecurityUser>();
            List<SecurityUser> sideCToSendEmail = new List<SecurityUser>();
            // Same single ReadCommitted scope as in Save: an exception before Complete rolls back
            // every commit inside it.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout
            }, TransactionScopeAsyncFlowOption.Enabled))
            {
                List<AcTransactionHistory> transactionHistories = _mapper.Map<List<AcTransactionHistory>>(model.TransactionReplyHistories);
                // The repository writes the reply and its new history together. For ToDepartment,
                // the export authority and its location are then linked to the transaction, so
                // that authority becomes one of its receivers.
                _unitOfWork.TransactionReplyRepo.ReferralReply(transactionReply, transactionHistories);
                if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
                {
                    _unitOfWork.TransactionReplyRepo.AddExportAuthorityToTrans(model.TransactionCode, model.ExportAuthorityCode);
                    _unitOfWork.TransactionReplyRepo.AddExportAuthLocationToTrans(model.TransactionCode, model.ExportAuthorityCode);
                }
                // transactionLastReplyCode is the entity code of the previous reply's notifications,
                // as in Save.
                _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(transactionLastReplyCode, model.UserAuthorityCode);

                listAuditData = _unitOfWork.CommitTransaction();

                // The reply code comes from the model, so this path works on an existing reply; a
                // null code becomes 0. Here it is the entity code of the notifications, where Save
                // and SaveAC use the transaction code.
                int replyCode = model.TransactionReplyCode.GetValueOrDefault();
                // ToDepartment notifies two sides: the reply's authority with AcTakeActionOnReply
                // and the export authority with AcSendReplyToGeneralAuth. Any other status
                // notifies only the reply's authority, with AcTakeActionOnReplyFromGeneralAuth.
                // Each template is filled from the newest history entry that has the current
                // status.
                if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
                {
                    templateForCaller = GetEmailTemplate(replyCode, model.ReplyStatusCode, EmailTemplateCodes.AcTakeActionOnReply);
                    templateForGeneralAuth = GetEmailTemplate(replyCode, model.ReplyStatusCode, EmailTemplateCodes.AcSendReplyToGeneralAuth);

                    sideAToSendEmail = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode });
                    // Null user lists are skipped here. Each list is still passed on to SendMail
                    // after the scope.
                    if (sideAToSendEmail != null)
                    {
                        SendNotificationToUser(replyCode, templateForCaller, model.NotificationUrl, sideAToSendEmail.Select(p => p.SecurityUserCode).ToList());
                    }

                    sideBToSendEmail = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.ExportAuthorityCode });
                    if (sideBToSendEmail != null)
                    {
                        SendNotificationToUser(replyCode, templateForGeneralAuth, model.NotificationUrl, sideBToSendEmail.Select(p => p.SecurityUserCode).ToList());
                    }
                }
                else
                {
                    templateForReplyExportingAuthority = GetEmailTemplate(replyCode, model.ReplyStatusCode, EmailTemplateCodes.AcTakeActionOnReplyFromGeneralAuth);
                    sideCToSendEmail = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode });
                    if (sideCToSendEmail != null)
                    {
                        SendNotificationToUser(replyCode, templateForReplyExportingAuthority, model.NotificationUrl, sideCToSendEmail.Select(p => p.SecurityUserCode).ToList());
                    }
                }
                listAuditData.AddRange(_unitOfWork.CommitTransaction());

                scope.Complete();
            }
            _unitOfWork.LogSaveChangesData(listAuditData);
            // Both branches set isSendMail, so a referral that gets this far always returns true,
            // whether or not anyone was on a mailing list.
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
            {
                SendMail(model.TransactionCode, model.NotificationUrl, sideAToSendEmail, templateForCaller);
                SendMail(model.TransactionCode, model.NotificationUrl, sideBToSendEmail, templateForGeneralAuth);
                isSendMail = true;
            }
            else
            {
                SendMail(model.TransactionCode, model.NotificationUrl, sideCToSendEmail, templateForReplyExportingAuthority);
                isSendMail = true;
            }
            return isSendMail;
        }


        /// <summary>
        /// Saves the ac.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="isAdd">if set to <c>true</c> [is add].</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public bool SaveAC(TransactionReplySaveDto model, bool isAdd, DateTime dateTime)
        {
            // The AC-side save. It may turn a department referral into an approval, reroute the
            // recorded export authority, use a delegate, render the body from a template and add
            // history. It then commits within one scope, links the export authority to the
            // transaction, updates notifications and mails only approvals.
            _unitOfWork.LogData = LogData;
            int transactionLastReplyCode = _unitOfWork.TransactionReplyRepo.GetLastTransactionReplyCode(model.TransactionCode);

            // exportAuthorityCode is the authority written into history and notified.
            // model.ExportAuthorityCode is the one stored on the reply and linked to the
            // transaction. The two start equal and part when the branch below reroutes.
            int exportAuthorityCode = model.ExportAuthorityCode;
            byte authorityKindExported = _unitOfWork.AuthorityRepo.GetAuthorityKind(model.ExportAuthorityCode);
            byte authorityKind = _unitOfWork.AuthorityRepo.GetAuthorityKind(model.AuthorityCode);
            bool canExportTransaction = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.AcCanExportTransaction)));
            // With AcCanExportTransaction on, a ToDepartment reply from a non-manager to a
            // department becomes Approved, and history and notifications go to ACAuthorityCode.
            // Example: a non-manager sends to department 7. The status becomes Approved, and
            // exportAuthorityCode becomes ACAuthorityCode, while the reply still stores 7.
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment && authorityKindExported == AuthorityKind.Department && authorityKind != AuthorityKind.Manager && canExportTransaction)
            {
                model.ReplyStatusCode = (int)TransactionReplyHistoryStatusCode.Approved;
                exportAuthorityCode = model.ACAuthorityCode;
                //If export to ... not under my location
                if (!model.IsMainLocation)
                {
                    //find exporting authority under my location.
                    byte exportAuthorityLocationCode =
                        _unitOfWork.AuthorityRepo.GetLocationCode(model.ExportAuthorityCode);

                    // When the user is not at the main location and department 7 sits at a
                    // location other than model.LocationCode, the recorded export authority
                    // becomes the manager of MainLocationCode instead.
                    if (model.LocationCode != exportAuthorityLocationCode)
                    {
                        exportAuthorityCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(model.MainLocationCode,
                            AuthorityKind.Manager);
                    }
                }
            }
            // check if export authority is department and it was not selected as export authority under this transaction then 
            // it need to check the current export authority is has a delegate with the export date between transaction date time (DateTime dateTime)
            // get export date
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment &&
                !_unitOfWork.TransactionAuthorityRepo.IsAuthorityExistInTransaction(model.TransactionCode, model.ExportAuthorityCode)
                )
            {
                // The delegate replaces model.ExportAuthorityCode only. exportAuthorityCode keeps
                // the value chosen above, so history and notifications still name the original
                // authority.
                int? delegatedAuthority = GetDelegatedAuthority(model.ExportAuthorityCode, dateTime);
                if (delegatedAuthority.HasValue)
                {
                    model.ExportAuthorityCode = delegatedAuthority.GetValueOrDefault();
                }
            }

            // The body is rendered with the name of the reply's export authority, which may be the
            // delegate, and with the user's AuthorityContent. Without a template code the default
            // ForReferals template is used.
            AC_Authority authority = _unitOfWork.AuthorityRepo.GetById(model.ExportAuthorityCode);

            AcTransactionTemplate transactionTemplate = model.TransactionTemplateCode.HasValue ? _unitOfWork.TransactionTemplateRepo.GetById(model.TransactionTemplateCode.GetValueOrDefault()) : _unitOfWork.TransactionTemplateRepo.GetDefaultByEmailTemplateTypeCode((int)EmailTemplateCodes.ForReferals);
            if (transactionTemplate != null)
            {
                model.ReplyBody = transactionTemplate.Body.RazorParse(new TransactionContentFields
                {
                    Authority = AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name,
                    AuthorityContent = model.AuthorityContent
                });
            }

            // A New reply gets no history row. Any other status records release by AuthorityCode
            // and export to exportAuthorityCode.
            TransactionHistoryDto transactionHistory = null;
            if (model.ReplyStatusCode != (int)TransactionReplyHistoryStatusCode.New)
            {
                transactionHistory = new TransactionHistoryDto
                {
                    TransactionCode = model.TransactionCode,
                    TransactionStatusCode = model.ReplyStatusCode,
                    ChangedBy = ConnectionManager.ActionBy,
                    ChangeDate = dateTime,
                    ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    Comment = model.Comment,
                    AuthorityReleaseCode = model.AuthorityCode,
                    AuthorityExportCode = exportAuthorityCode,
                };
                model.TransactionReplyHistories.Add(transactionHistory);
            }

            AcTransactionReply transactionReply = _mapper.Map<AcTransactionReply>(model);


            List<AuditDataModel> listAuditData = new List<AuditDataModel>();
            bool isSendMail = false;
            EmailTemplateDto templateForGeneralAuth = new EmailTemplateDto();
            List<SecurityUser> lstUserToSendEmail = new List<SecurityUser>();
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout
            }, TransactionScopeAsyncFlowOption.Enabled))
            {
                // Same single scope and add-or-edit split as in Save.
                List<AcTransactionHistory> transactionHistories = _mapper.Map<List<AcTransactionHistory>>(model.TransactionReplyHistories);
                if (isAdd)
                {
                    transactionReply.AcTransactionHistories = transactionHistories;
                    _unitOfWork.TransactionReplyRepo.Add(transactionReply);
                }
                else
                {
                    _unitOfWork.TransactionReplyRepo.Edit(transactionReply, transactionHistories);
                }
                // After this commit the reply code is copied into the model. SaveFiles and
                // GetEmailTemplate read it from there.
                listAuditData = _unitOfWork.CommitTransaction();
                model.TransactionReplyCode = transactionReply.TransactionReplyCode;

                // Approved (when export is allowed) and ToDepartment both link
                // model.ExportAuthorityCode and its location to the transaction. This has its own
                // commit before the notification updates.
                if ((canExportTransaction && model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Approved) || model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
                {
                    _unitOfWork.TransactionReplyRepo.AddExportAuthorityToTrans(model.TransactionCode, model.ExportAuthorityCode);
                    _unitOfWork.TransactionReplyRepo.AddExportAuthLocationToTrans(model.TransactionCode, model.ExportAuthorityCode);
                }
                listAuditData.AddRange(_unitOfWork.CommitTransaction());

                // Unlike Save, notifications are marked here for every status, New included.
                _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(model.TransactionCode, model.UserAuthorityCode, (int)UserActions.Approved);

                if (transactionLastReplyCode > 0)
                {
                    _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(transactionLastReplyCode, model.UserAuthorityCode);
                }

                listAuditData.AddRange(_unitOfWork.CommitTransaction());



                SaveFiles(model.TransactionReplyCode.GetValueOrDefault(), model.TransactionReplyFiles);


                // Any status but New notifies the users of exportAuthorityCode with
                // AcSendReplyToGeneralAuth. The template is filled from the newest history entry
                // with the final status, which the first commit saved.
                if (model.ReplyStatusCode != (int)TransactionReplyHistoryStatusCode.New)
                {
                    model.NotificationUrl = model.NotificationUrl;
                    EmailTemplateCodes emailTemplateCode = EmailTemplateCodes.AcSendReplyToGeneralAuth;
                    templateForGeneralAuth = GetEmailTemplate(model.TransactionReplyCode.GetValueOrDefault(), model.ReplyStatusCode, emailTemplateCode);
                    lstUserToSendEmail = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { exportAuthorityCode });
                    SendNotificationToUser(model.TransactionCode, templateForGeneralAuth,
                         model.NotificationUrl, lstUserToSendEmail.Select(p => p.SecurityUserCode).ToList());
                }

                listAuditData.AddRange(_unitOfWork.CommitTransaction());

                scope.Complete();

            }
            _unitOfWork.LogSaveChangesData(listAuditData);
            // Mail goes out only for Approved, so a ToDepartment reply gets the in-app
            // notification above but no e-mail.
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Approved)
            {
                SendMail(model.TransactionCode, model.NotificationUrl, lstUserToSendEmail, templateForGeneralAuth);
                isSendMail = true;
            }
            return isSendMail;
        }


        /// <summary>
        /// Shows the reply detail.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public TransactionReplyDetailDto GetReplyDetail(int id)
        {
            // Builds one reply with its files, history and display names; Single throws when no
            // reply has this id. IsTransactionHasMultiLocation is true when the transaction has
            // any AC_TransactionLocation row, and GetPrepareReferralReply relies on it.
            return _unitOfWork.TransactionReplyRepo.GetAllQueryable().Include(p => p.TransactionReplyFiles).Include(p => p.AcTransactionHistories).Where(p => p.TransactionReplyCode == id).Select(x => new TransactionReplyDetailDto
            {
                TransactionReplyCode = x.TransactionReplyCode,
                TransactionCode = x.TransactionCode,
                ConfidentialityDegree = x.ConfidentialityDegree,
                BodyConfidentialityDegree = x.BodyConfidentialityDegree,
                AuthorityCode = x.AuthorityCode,
                ReplyStatusCode = x.ReplyStatusCode,
                ReplyBody = x.ReplyBody,
                AuthorityContent = x.AuthorityContent,
                TransactionTemplateCode = x.TransactionTemplateCode,
                CreatedBy = x.CreatedBy,
                CreationDate = x.CreationDate,
                CreationDateHijri = x.CreationDateHijri,
                TransactionReplyFiles = x.TransactionReplyFiles.Select(p => new TransactionReplyFileDto
                {
                    TransactionReplyFileCode = p.TransactionReplyFileCode,
                    TransactionReplyCode = p.TransactionReplyCode,
                    FilePath = p.FilePath,
                }).ToList(),
                AuthorityName = AppConfiguration.IsArabicLanguage ? x.AuthorityCodeNavigation.Arabic_Name : x.AuthorityCodeNavigation.Name,
                ReplyStatusName = AppConfiguration.IsArabicLanguage ? x.ReplyStatusCodeNavigation.Arabic_Name : x.ReplyStatusCodeNavigation.Name,
                ModifiedBy = x.ModifiedBy,
                ModificationDate = x.ModificationDate,
                ModificationDateHijri = x.ModificationDateHijri,
                CreatedByName = AppConfiguration.IsArabicLanguage ? x.CreatedByNavigation.Arabic_Name : x.CreatedByNavigation.Name,
                ModifiedByName = AppConfiguration.IsArabicLanguage ? x.ModifiedByNavigation.Arabic_Name : x.ModifiedByNavigation.Name,
                TransactionReplyHistories = x.AcTransactionHistories.Select(p => new TransactionHistoryDetailDto
                {
                    TransactionStatusName = AppConfiguration.IsArabicLanguage ? p.TransactionStatusCodeNavigation.Arabic_Name : p.TransactionStatusCodeNavigation.Name,
                    ChangedByName = AppConfiguration.IsArabicLanguage ? p.ChangedByNavigation.Arabic_Name : p.ChangedByNavigation.Name,
                    ChangeDate = p.ChangeDate,
                    Comment = p.Comment,
                }).ToList(),
                ExportAuthorityCode = x.ExportAuthorityCode,
                ExportAuthorityName = AppConfiguration.IsArabicLanguage ? x.ExportAuthorityCodeNavigation.Arabic_Name : x.ExportAuthorityCodeNavigation.Name,
                RecommendedAuthorityCode = x.RecommendedAuthorityCode,
                IsTransactionHasMultiLocation = x.TransactionCodeNavigation.AC_TransactionLocation.Any(),
                ActionTypeCode = x.ActionTypeCode,
                PriorityDegreeCode = x.PriorityDegreeCode,
            }).Single();
        }

        private void DeleteTransactionReplyFiles(int transactionReplyCode)
        {
            // Uses the same seven-digit folder name as SaveFiles, so reply 42 maps to 0000042. The
            // folder and everything under it is deleted, and a missing folder is simply skipped.
            string folderPath = Path.Combine(AppConfiguration.AdminCommTransactionReplyFolder, transactionReplyCode.ToString("0000000"));

            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath, true);
            }
        }

        /// <summary>
        /// Passes this class's unit of work along, so the notification writes join the caller's
        /// unit of work. Callers differ in entityCode: Save and SaveAC pass the transaction code,
        /// SaveReferralReply the reply code.
        /// </summary>
        private void SendNotificationToUser(int entityCode, EmailTemplateDto emailTemplate, string notificationUrl, List<int> listNotificationUser)
        {
            // Send Notification and Mail.
            TelleTorHelper.SendNotificationToUser(_unitOfWork, listNotificationUser, entityCode, emailTemplate, notificationUrl);
        }

        /// <summary>
        /// Routes like the notification step of SaveReferralReply. ToDepartment notifies the
        /// reply's authority with the first template and the export authority with the second; any
        /// other status notifies the reply's authority with the third. Null user lists are skipped.
        /// </summary>
        private void SendNotificationToUsers(TransactionReplySaveDto model, EmailTemplateDto emailTemplate1, EmailTemplateDto emailTemplate2, EmailTemplateDto emailTemplate3)
        {
            int transactionReplyCode = model.TransactionReplyCode.GetValueOrDefault();


            // Send to the user of caller authority
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
            {

                List<SecurityUser> lstUserAuthority = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode });
                if (lstUserAuthority != null)
                {
                    SendNotificationToUser(transactionReplyCode, emailTemplate1,
                        model.NotificationUrl, lstUserAuthority.Select(p => p.SecurityUserCode).ToList());
                }
                List<SecurityUser> lstUserExport = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.ExportAuthorityCode });
                if (lstUserExport != null)
                {
                    SendNotificationToUser(transactionReplyCode, emailTemplate2,
                       model.NotificationUrl, lstUserExport.Select(p => p.SecurityUserCode).ToList());
                }
            }
            else
            {
                List<SecurityUser> lstUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { model.AuthorityCode });
                if (lstUser != null)
                {
                    SendNotificationToUser(transactionReplyCode, emailTemplate3,
                        model.NotificationUrl, lstUser.Select(p => p.SecurityUserCode).ToList());
                }
            }
        }



        /// <summary>
        /// Loads the template for notificationType and renders its body with the reply's encoded
        /// transaction number, authority, creator, and the date and comment of the newest history
        /// entry whose status equals replyStatus. The subject is used as stored.
        /// </summary>
        private EmailTemplateDto GetEmailTemplate(int entityCode, int replyStatus, EmailTemplateCodes notificationType)
        {
            TransactionReplyDetailDto transactionReplyDetailDto = GetReplyMinDetail(entityCode);
            EmailTemplateModel emailTemplateModel = _unitOfWork.CommonRepo.GetEmailTemplate((int)notificationType);
            EmailTemplateDto emailTemplate = _mapper.Map<EmailTemplateDto>(emailTemplateModel);
            // First throws InvalidOperationException when the reply has no history entry with
            // replyStatus. Every caller therefore commits that entry before asking for the
            // template. The date is formatted as yyyy-MM-dd HH:mm:ss on a 24-hour clock.
            TransactionReplyFields transactionReplyFields = new TransactionReplyFields
            {
                TransactionEncode = transactionReplyDetailDto.TransactionEncode,
                AuthorityName = transactionReplyDetailDto.AuthorityName,
                CreatedByName = transactionReplyDetailDto.CreatedByName,
                ReplyDate = transactionReplyDetailDto.TransactionReplyHistories
                    .Where(p => p.TransactionStatusCode == replyStatus).OrderByDescending(p => p.ChangeDate).First()
                    .ChangeDate.ToString("yyyy-MM-dd HH:mm:ss"),

                Comment = transactionReplyDetailDto.TransactionReplyHistories
                    .Where(p => p.TransactionStatusCode == replyStatus).OrderByDescending(p => p.ChangeDate).First()
                    .Comment,
            };


            emailTemplate.Body = emailTemplate.Body.RazorParse(transactionReplyFields);
            return emailTemplate;
        }



        /// <summary>
        /// Turns users into the employees on the mailing list for the template's type. Returns
        /// false and sends nothing when that list is null or empty.
        /// </summary>
        private bool SendMail(int entityCode, string notificationUrl, List<SecurityUser> listNotificationUser, EmailTemplateDto emailTemplate)
        {
            List<EmployeeDto> lstEmployeeToSend = _unitOfWork.CommonRepo.GetToMailingList(listNotificationUser, emailTemplate.EmailTemplateTypeCode);
            if (lstEmployeeToSend != null && lstEmployeeToSend.Any())
            {
                // The async send is not awaited, so true means mail was started, not delivered. It
                // gets the branch connection string and ActionBy for its own use.
                SharedKernel.BLL.ExtensionMethods.SendMailWithEmbeddedImagesAsync(SystemModules.AdminComm, lstEmployeeToSend, new List<EmployeeDto>(), null,
                   emailTemplate.Subject, emailTemplate.Body, entityCode, ConnectionManager.ActionBy, SendMailData.IsSendMail, SendMailData.IsGeneralPassword, AppConfiguration.BranchConnectionString, notificationUrl);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null code becomes 0, giving folder 0000000. The format pads to at least seven digits,
        /// so 42 becomes 0000042 and 12345678 stays 12345678. Each file keeps its code, path and
        /// content so TelleTorHelper.SaveFiles can write it.
        /// </summary>
        public void SaveFiles(int? code, List<TransactionReplyFileDto> transactionFiles)
        {
            string path = Path.Combine(AppConfiguration.AdminCommTransactionReplyFolder, $"{code.GetValueOrDefault():0000000}");

            var files = transactionFiles.Select(p => new CommonSaveFileDto
            {
                FileCode = p.TransactionReplyFileCode,
                EntityCode = code.GetValueOrDefault(),
                FilePath = p.FilePath,
                Content = p.Content
            }).ToList();

            TelleTorHelper.SaveFiles(path, files);
        }


        /// <summary>
        /// Links the export authority's location to the transaction on the shared unit of work; no
        /// commit happens here.
        /// </summary>
        public void AddTransactionLocation(int transactionCode, int exportAuthorityCode, int replyStatusCode)
        {

            _unitOfWork.TransactionReplyRepo.AddExportAuthLocationToTrans(transactionCode, exportAuthorityCode);
        }
        #endregion

        /// <summary>
        /// Called by Save before its scope. It renders the body from the chosen template, or from
        /// the default ForReferals template, with the export authority's name. Only for Approved
        /// does it add one history row.
        /// </summary>
        private void GenerateStandardBodyAndAddHistory(TransactionReplySaveDto model, DateTime dateTime)
        {
            //Generate Standard Body.
            AC_Authority authority = _unitOfWork.AuthorityRepo.GetById(model.ExportAuthorityCode);

            AcTransactionTemplate transactionTemplate = model.TransactionTemplateCode.HasValue ? _unitOfWork.TransactionTemplateRepo.GetById(model.TransactionTemplateCode.GetValueOrDefault()) : _unitOfWork.TransactionTemplateRepo.GetDefaultByEmailTemplateTypeCode((int)EmailTemplateCodes.ForReferals);
            if (transactionTemplate != null)
            {
                model.ReplyBody = transactionTemplate.Body.RazorParse(new TransactionContentFields
                {
                    Authority = AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name,
                    AuthorityContent = model.AuthorityContent
                });
            }


            // The history's export side is model.AuthorityExportCode, not ExportAuthorityCode.
            // Save later mails that authority's users.
            if (model.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Approved)
            {
                //If authority of reply not under my location.
                if (!model.IsMainLocation)
                {
                    byte authorityLocCode =
                        _unitOfWork.AuthorityRepo.GetById(model.ExportAuthorityCode).LocationCode;

                    // Example: a user at location 2, not the main location, approves to an
                    // authority at location 5. AuthorityExportCode then becomes the manager
                    // authority of MainLocationCode. At the main location, or with both at 2, it
                    // keeps the value the client sent.
                    if (model.LocationCode != authorityLocCode)
                    {
                        model.AuthorityExportCode =
                            _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(model.MainLocationCode, AuthorityKind.Manager);
                    }
                }

                // ChangeDate uses the caller's dateTime, so GetEmailTemplate later finds this
                // entry as the newest Approved one.
                TransactionHistoryDto transactionHistory = new TransactionHistoryDto
                {
                    TransactionCode = model.TransactionCode,
                    TransactionStatusCode = model.ReplyStatusCode,
                    ChangedBy = ConnectionManager.ActionBy,
                    ChangeDate = dateTime,
                    ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    Comment = model.Comment,
                    AuthorityReleaseCode = model.AuthorityCode,
                    AuthorityExportCode = model.AuthorityExportCode
                };
                model.TransactionReplyHistories.Add(transactionHistory);
            }
        }

        /// <summary>
        /// Decides whether the user may add a reply now. A transaction without receiving
        /// authorities never allows one; otherwise ACPendingOnOneAuthority picks the rule.
        /// </summary>
        public bool CheckCanAddReply(TransactionFlowSearch search)
        {
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));

            AcTransaction transaction = _unitOfWork.TransactionRepo.GetCustomForTransFlow(search.TransactionCode.GetValueOrDefault());
            if (!transaction.TransactionAuthorities.Any())
            {
                return false;
            }
            if (isPendingOnOneAuthority)
            {
                return CanAddReplyWhenPendingOnOneAuthority(transaction, search.UserAuthorities, search.IsEdit);
            }
            else
            {
                return CanAddReplyWhenPendingOnMultiAuthority(transaction, search.UserAuthorities, search.IsEdit);
            }
        }

        /// <summary>
        /// The per-receiver rule. The transaction's own authority may reply when some receiver has
        /// answered, and any other user must be a receiver. In each case the decision rests on the
        /// latest reply, by CreationDate, that involves the authorities in question.
        /// </summary>
        private bool CanAddReplyWhenPendingOnMultiAuthority(AcTransaction transaction, List<int?> myAuthoritiesIdz, bool isEdit)
        {
            if (myAuthoritiesIdz.Contains(transaction.AuthorityCode)) // This CEO authority.
            {
                if (transaction.TransactionReplies.Any())
                {
                    // The loop stops at the first receiver that passes. Receivers with no reply so
                    // far are skipped, so until some receiver has replied the result is false.
                    bool isHaveReplyFromAtLeastOneOfRecievers = false;
                    foreach (var transactionAuthority in transaction.TransactionAuthorities)
                    {
                        // The latest reply written by this receiver or exported to it, ordered by
                        // CreationDate.
                        var lastReply = transaction.TransactionReplies.Where(p => p.AuthorityCode == transactionAuthority.AuthorityCode || p.ExportAuthorityCode == transactionAuthority.AuthorityCode).OrderByDescending(p => p.CreationDate).FirstOrDefault();
                        if (lastReply != null)
                        {
                            // A ToDepartment reply counts only when none of the user's authorities
                            // wrote it. Any other status counts only when editing, only for New or
                            // Refused, and only when the user's own authority wrote it.
                            if (lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment)
                            {
                                if (!myAuthoritiesIdz.Contains(lastReply.AuthorityCode))
                                {
                                    isHaveReplyFromAtLeastOneOfRecievers = true;
                                    break;
                                }
                            }
                            else
                            {
                                //if last replay is from General Authority.
                                if (isEdit)
                                {
                                    //Genral authority edite referal. 
                                    if (lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.New ||
                                        lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Refused)
                                    {
                                        if (myAuthoritiesIdz.Contains(lastReply.AuthorityCode))
                                        {
                                            isHaveReplyFromAtLeastOneOfRecievers = true;
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                    return isHaveReplyFromAtLeastOneOfRecievers;
                }
                return false;
            }
            else
            {
                // A user that is neither the transaction's authority nor one of its receivers may
                // not reply.
                if (!transaction.TransactionAuthorities.Any(s => myAuthoritiesIdz.Contains(s.AuthorityCode)))
                {
                    return false;
                }
                if (transaction.TransactionReplies.Any())
                {
                    // The latest reply written by or exported to any of the user's authorities.
                    // With none, the receiver has not acted yet and may reply.
                    var lastTransactionReply = transaction.TransactionReplies
                                      .Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode) || myAuthoritiesIdz.Contains(p.ExportAuthorityCode))
                                      .OrderByDescending(p => p.CreationDate)
                                      .FirstOrDefault();

                    if (lastTransactionReply == null)
                    {
                        return true;
                    }


                    // A ToDepartment or IsRecieved reply allows an answer only when someone else
                    // wrote it. Example: user authorities {4} and a ToDepartment reply from 9
                    // exported to 4 gives true; the same reply written by 4 gives false.
                    if (lastTransactionReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment || lastTransactionReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.IsRecieved)
                    {
                        return !myAuthoritiesIdz.Contains(lastTransactionReply.AuthorityCode);
                    }
                    else
                    {
                        // Editing is allowed only while the user's own latest reply is New or
                        // Refused. Every other case ends in false.
                        if (isEdit)
                        {
                            //edit reply not in send to mail yet
                            if ((lastTransactionReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.New ||
                                lastTransactionReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Refused)
                                )
                            {
                                return myAuthoritiesIdz.Contains(lastTransactionReply.AuthorityCode);
                            }
                        }
                        return false;
                    }


                }
                else
                {
                    // A receiver of a transaction that has no replies at all may always reply.
                    return true;
                }
            }
        }

        /// <summary>
        /// The single-holder rule. The authority from GetLastAuthorityExportCodeByTransCode must be
        /// one of the user's.
        /// </summary>
        private bool CanAddReplyWhenPendingOnOneAuthority(AcTransaction transaction, List<int?> myAuthoritiesIdz, bool isEdit)
        {
            int? authorityLocationCode = _unitOfWork.TransactionHistoryRepo.GetLastAuthorityExportCodeByTransCode(transaction.TransactionCode);

            // Here the latest reply is the one with the highest TransactionReplyCode, whereas the
            // per-receiver rule orders by CreationDate.
            var lastReply = transaction.TransactionReplies.OrderByDescending(p => p.TransactionReplyCode).FirstOrDefault();



            // When editing, or when there is no reply yet, holding the authority is enough.
            // Otherwise the latest reply must also be ToDepartment.
            if (isEdit || lastReply == null)
            {
                return myAuthoritiesIdz.Contains(authorityLocationCode);
            }
            else
            {
                return lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment
                    && myAuthoritiesIdz.Contains(authorityLocationCode);
            }
        }

        /// <summary>
        /// Lists the targets for the per-receiver rule, mirroring
        /// CanAddReplyWhenPendingOnMultiAuthority for the authority making the reply.
        /// </summary>
        private List<int> GetReplyAuthoritiesWhenPendingOnMultiAuthority(int transactionCode, int authorityCode, bool isEdit, int userCode)
        {
            AcTransaction transaction = _unitOfWork.TransactionRepo.GetCustomForTransFlow(transactionCode);
            List<int> lstAuthoritiesIds = new List<int>();
            // For the transaction's own authority, a receiver is a target when its latest reply
            // went ToDepartment or IsRecieved from someone else. When editing, a receiver whose
            // latest reply is New or Refused and written by this authority is also a target.
            // Example: receivers 4 and 5; 4 last sent ToDepartment itself and is listed, while 5's
            // last reply came from this authority and is not.
            if (transaction.AuthorityCode == authorityCode)
            {
                foreach (var transactionAuthority in transaction.TransactionAuthorities)
                {
                    var lastReply = transaction.TransactionReplies.Where(p => p.AuthorityCode == transactionAuthority.AuthorityCode || p.ExportAuthorityCode == transactionAuthority.AuthorityCode).OrderByDescending(p => p.CreationDate).FirstOrDefault();
                    if (lastReply != null)
                    {
                        if (lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.ToDepartment || lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.IsRecieved)
                        {
                            if (lastReply.AuthorityCode != authorityCode) // i cant export to myself.
                            {
                                lstAuthoritiesIds.Add(transactionAuthority.AuthorityCode);
                            }
                        }
                        else
                        {
                            if (isEdit)
                            {
                                if (lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.New || lastReply.ReplyStatusCode == (int)TransactionReplyHistoryStatusCode.Refused)
                                {
                                    if (lastReply.AuthorityCode == authorityCode)
                                    {
                                        lstAuthoritiesIds.Add(transactionAuthority.AuthorityCode);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Any other authority can only reply back to the transaction's own authority.
                lstAuthoritiesIds.Add(transaction.AuthorityCode);
            }

            // The result keeps only the authorities the user is allowed to export to, so a target
            // without an AcSecurityUserExportAuthority row for userCode is dropped.
            return _unitOfWork.Repository<AcSecurityUserExportAuthority>().GetAllQueryable().Where(p => p.SecurityUserCode == userCode && lstAuthoritiesIds.Contains(p.AuthorityCode)).Select(p => p.AuthorityCode).ToList();
        }

        /// <summary>
        /// The transaction's replies with their names and files; unless replies of other
        /// authorities may be seen, only those the user's authorities wrote or received.
        /// </summary>
        private IQueryable<TransactionReplyForTransFlowDto> GetTransactionRepliesIQueryable(TransactionFlowSearch searchFlow, bool viewRepliesOfOtherAuthorities)
        {
            // A null authority list is treated as empty. Then, unless replies of other authorities
            // may be seen, no reply matches.
            var userAuthorities = searchFlow.UserAuthorities ?? new List<int?>();
            // Returned unsorted and unexecuted, so GetTransactionReplies and
            // GetPagingTransactionReplies can sort and page it in the database.
            return _unitOfWork.TransactionReplyRepo.GetAllQueryable()
                .Where(p => p.TransactionCode == searchFlow.TransactionCode)
                .Where(p => viewRepliesOfOtherAuthorities || userAuthorities.Contains(p.AuthorityCode) || userAuthorities.Contains(p.ExportAuthorityCode))
                .Select(p => new TransactionReplyForTransFlowDto
                {
                    TransactionReplyCode = p.TransactionReplyCode,
                    TransactionCode = p.TransactionCode,
                    ConfidentialityDegree = p.ConfidentialityDegree,
                    BodyConfidentialityDegree = p.BodyConfidentialityDegree,
                    AuthorityCode = p.AuthorityCode,
                    ReplyStatusCode = p.ReplyStatusCode,
                    ReplyBody = p.ReplyBody,
                    CreatedBy = p.CreatedBy,
                    CreationDate = p.CreationDate,
                    ExportAuthorityCode = p.ExportAuthorityCode,
                    PriorityDegreeCode = p.PriorityDegreeCode,
                    TransactionTemplateCode = p.TransactionTemplateCode,
                    AuthorityContent = p.AuthorityContent,
                    AuthorityName = AppConfiguration.IsArabicLanguage ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                    CreatedByName = AppConfiguration.IsArabicLanguage ? p.CreatedByNavigation.Arabic_Name : p.CreatedByNavigation.Name,
                    ReplyStatusName = AppConfiguration.IsArabicLanguage ? p.ReplyStatusCodeNavigation.Arabic_Name : p.ReplyStatusCodeNavigation.Name,
                    ExportAuthorityName = AppConfiguration.IsArabicLanguage ? p.ExportAuthorityCodeNavigation.Arabic_Name : p.ExportAuthorityCodeNavigation.Name,
                    ActionName = AppConfiguration.IsArabicLanguage ? p.ActionTypeNavigation.Arabic_Name : p.ActionTypeNavigation.Name,
                    TransactionReplyFiles = p.TransactionReplyFiles.Select(f => new TransactionReplyFileDto
                    {
                        TransactionReplyFileCode = f.TransactionReplyFileCode,
                        TransactionReplyCode = f.TransactionReplyCode,
                        FilePath = f.FilePath
                    }).ToList()
                });
        }

        /// <summary>
        /// The authorities a reply may go to. Pending on one authority: those the user may export
        /// to, but the replying one; otherwise as GetReplyAuthoritiesWhenPendingOnMultiAuthority
        /// rules.
        /// </summary>
        private List<AuthorityDto> GetReplyAuthorities(int transactionCode, int authorityCode, bool isEdit, bool isPendingOnOneAuthority, int userCode, byte locationCode)
        {
            // Only codes are worked out here. A single query then loads those authorities in
            // database order, and a code with no authority row is dropped.
            List<int> authorityCodes = isPendingOnOneAuthority
                ? _unitOfWork.Repository<AcSecurityUserExportAuthority>().GetAllQueryable()
                    .Where(p => p.SecurityUserCode == userCode && p.AuthorityCode != authorityCode).Select(p => p.AuthorityCode).ToList()
                : GetReplyAuthoritiesWhenPendingOnMultiAuthority(transactionCode, authorityCode, isEdit, userCode);
            return _mapper.Map<List<AuthorityDto>>(_unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => authorityCodes.Contains(p.AuthorityCode)).ToList());
        }

        /// <summary>
        /// History of one reply, not of the whole transaction. No ordering is applied, so rows come
        /// in database order.
        /// </summary>
        public List<TransactionHistoryDetailDto> GetTransReplayHistory(int transactionReplyCode)
        {
            return _unitOfWork.TransactionHistoryRepo.GetAllQueryable().Where(p => p.TransactionReplyCode == transactionReplyCode).Select(p => new TransactionHistoryDetailDto()
            {
                TransactionStatusName = AppConfiguration.IsArabicLanguage ? p.TransactionStatusCodeNavigation.Arabic_Name : p.TransactionStatusCodeNavigation.Name,
                ChangedByName = AppConfiguration.IsArabicLanguage ? p.ChangedByNavigation.Arabic_Name : p.ChangedByNavigation.Name,
                ChangeDate = p.ChangeDate,
                Comment = p.Comment,
            }).ToList();
        }
    }
}
