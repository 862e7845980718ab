/*
 * Handles the admin-communication actions on one transaction. It lists which authorities a
 * transaction or a copy of it may go to, saves those sends, closes a transaction, refers it to the
 * main location, revokes a referral, sends a user-written email, and counts pending transactions
 * per location. Each saving method sets the unit of work's LogData, writes inside a ReadCommitted
 * TransactionScope, and gathers the audit records returned by each CommitTransaction. It adds
 * in-app notifications inside the scope, then completes and ends the scope. Only after that does
 * it log the audit records and send the emails.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;

using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;

using DAL.TelleTor.Model;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor.AdminComm;

using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.BLL;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Helper;
using SharedKernel.TelleTor;

using LoggingDB;
using Models.TelleTor.Resource;
using SharedKernel.Global;
using System.Text;

using DALTATO.Encryption;
using DALTATO.ExtensionMethods;
using DALTATO.Exceptions;
using DALTATO.Dapper;
using System.Transactions;
using BLL.TelleTor.Helper;

namespace BLL.TelleTor.AppService.AdminComm
{
    /// <summary>
    /// Builds on TransactionAppService and passes it the unit of work and mapper given to the
    /// constructor. This class keeps its own references to the same two objects.
    /// </summary>
    public class TransactionFeatureAppService : TransactionAppService, ITransactionFeatureAppService
    {
        /// <summary>
        /// The unit of work handed to the base as well. Every repository read, save and commit in
        /// this class goes through it.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Maps DTO lists to entities before saving, and stored email template models to
        /// EmailTemplateDto.
        /// </summary>
        private readonly IMapper _mapper;

        public TransactionFeatureAppService(IUnitOfWork unitOfWork, IMapper mapper) : base(unitOfWork, mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        #region Send Transaction Image

        /// <summary>
        /// The active authorities of the locations, but the transaction's own (only the given one
        /// when set), each with the copy already sent to it, if any.
        /// </summary>
        public List<TransactionAuthorityImageDto> GetAuthoritiesForSendTransactionImage(TransFeatureTransImageSearchDto searchDto)
        {
            // A null location list becomes empty. The authority filter below then matches nothing,
            // and the method returns an empty list.
            var locationCodes = searchDto.ListLocationCode ?? new List<byte?>();
            // The transaction's own authority is left out of the result. If the transaction code
            // is not found, FirstOrDefault yields the type's default value instead.
            var transactionAuthorityCode = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => p.TransactionCode == searchDto.TransactionCode).Select(p => p.AuthorityCode).FirstOrDefault();
            // Fetches the copies already sent for this transaction in these locations once. Each
            // authority is then matched against them in memory below.
            var images = _unitOfWork.TransactionAuthorityImageRepo.GetImageTransactionAuthorities(searchDto.TransactionCode, locationCodes);
            // ToList runs the filters in the database. The Select after it runs in memory, because
            // it searches the images list and reads the language setting.
            return _unitOfWork.AuthorityRepo.GetAllQueryable()
                .Where(p => locationCodes.Contains(p.LocationCode) && p.IsActive && p.AuthorityCode != transactionAuthorityCode)
                .Where(p => searchDto.AuthorityCode == null || p.AuthorityCode == searchDto.AuthorityCode)
                .ToList()
                .Select(p =>
                {
                    // An authority with no sent copy gets null in every image field. A null
                    // TransactionAuthorityImageCode therefore marks an unsent row.
                    var image = images.FirstOrDefault(i => i.AuthorityCode == p.AuthorityCode);
                    // Every row carries the full requested location list.
                    // SendTransactionImageToAuthorities later reads that list from its first row.
                    return new TransactionAuthorityImageDto
                    {
                        TransactionAuthorityImageCode = image?.TransactionAuthorityImageCode,
                        TransactionCode = searchDto.TransactionCode,
                        AuthorityCode = p.AuthorityCode,
                        ActionTypeCode = image?.ActionTypeCode,
                        SendImageDate = image?.SendImageDate,
                        SendImageBy = image?.SendImageBy,
                        ReceivingDate = image?.ReceivingDate,
                        ReceivingBy = image?.ReceivingBy,
                        AuthoritySerial = p.AuthoritySerial,
                        AuthorityName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.Arabic_Name : p.Name,
                        locationCode = locationCodes
                    };
                }).ToList();
        }

        /// <summary>
        /// The active authorities of the location the caller may export from, with isDelegate
        /// also those delegated to the caller's authorities; the transaction's current one is
        /// selected.
        /// </summary>
        public List<TransAuthorityCustomForFeatureDto> GetUserExportAuthorities(byte locationCode, int? transAuthorityCode, int? transactionCode, bool isDelegate)
        {
            // The acting user. Their own export authorities form the starting list.
            int userCode = ApplicationContext.ConnectionManager.ActionBy;
            // Authority codes this user may export from, read from the user export authority
            // table.
            var authorityCodes = _unitOfWork.Repository<AcSecurityUserExportAuthority>().GetAllQueryable()
                .Where(p => p.SecurityUserCode == userCode).Select(p => p.AuthorityCode).ToList();
            // With isDelegate, the delegated authorities the user holds in this location are
            // appended, and a null code becomes 0. A code may then appear twice; the list is only
            // used with Contains.
            if (isDelegate)
            {
                authorityCodes.AddRange(GetUserAuthorities(userCode, locationCode).Where(p => p.IsDelegate).Select(p => p.AuthorityCode.GetValueOrDefault()));
            }
            // The language flag is read once into a local, so the projection below compares a
            // plain bool inside the query.
            bool isArabic = ApplicationContext.AppConfiguration.IsArabicLanguage;
            // IsSelected marks the row whose code equals transAuthorityCode, so a null
            // transAuthorityCode selects none. A null transactionCode becomes 0 in every row.
            return _unitOfWork.AuthorityRepo.GetAllQueryable()
                .Where(p => p.LocationCode == locationCode && p.IsActive && authorityCodes.Contains(p.AuthorityCode))
                .Select(p => new TransAuthorityCustomForFeatureDto
                {
                    TransactionCode = transactionCode ?? 0,
                    AuthorityCode = p.AuthorityCode,
                    AuthoritySerial = p.AuthoritySerial,
                    AuthorityName = isArabic ? p.Arabic_Name : p.Name,
                    IsSelected = p.AuthorityCode == transAuthorityCode
                }).ToList();
        }

        /// <summary>
        /// Lists the authorities of the search location other than the transaction's own,
        /// optionally filtered by serial or name. For each it shows whether it is already assigned
        /// to the transaction and whether it is shown disabled.
        /// </summary>
        public List<TransAuthorityCustomForFeatureDto> GetTransactionAuthorities(TransFeatureAuthoritySearchDto searchDto)
        {
            var lstTransAuthorities = new List<TransAuthorityCustomForFeatureDto>();
            // The ACPendingOnOneAuthority setting is read as text and converted to bool. When it
            // is true, every row's NeedReply is forced to false below.
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
            // The transaction's own authority, excluded from the list.
            var SrchTransactionAuthorityCode = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => p.TransactionCode == searchDto.TransactionCode).Select(p => p.AuthorityCode).FirstOrDefault();

            // The serial and name filters apply only when given, as substring matches. A name
            // matches either the English or the Arabic name. Unlike the image list, no IsActive
            // filter applies here.
            List<AC_Authority> lstAuthorities = _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => p.LocationCode == searchDto.LocationCode &&
            p.AuthorityCode != SrchTransactionAuthorityCode &&
            (string.IsNullOrEmpty(searchDto.AuthoritySerial) || p.AuthoritySerial.Contains(searchDto.AuthoritySerial)) &&
            (string.IsNullOrEmpty(searchDto.AuthorityName) || p.Name.Contains(searchDto.AuthorityName) ||
            p.Arabic_Name.Contains(searchDto.AuthorityName))).ToList();

            // The current assignments of the transaction, loaded once and matched in memory in the
            // loop.
            List<AcTransactionAuthority> transactionAuthorities = _unitOfWork.TransactionAuthorityRepo.GetAllQueryable().Where(p => p.TransactionCode == searchDto.TransactionCode).ToList();

            // Codes of authorities that already replied on this transaction. Each such authority
            // is shown disabled.
            var transactionAuthorityRepliesByCodes = _unitOfWork.TransactionReplyRepo.GetAllQueryable().Where(p => p.TransactionCode == searchDto.TransactionCode).Select(p => p.AuthorityCode).ToList();
            foreach (var authority in lstAuthorities)
            {
                // SingleOrDefault throws if the transaction has two assignment rows for one
                // authority. The next line throws likewise if MyAuthorities holds one authority
                // twice.
                var existingAuthority = transactionAuthorities.SingleOrDefault(p => p.AuthorityCode == authority.AuthorityCode);
                var currentAuthority = searchDto.MyAuthorities.SingleOrDefault(p => p.AuthorityCode == authority.AuthorityCode);
                // Disabled when the authority has replied. Also disabled when it is one of the
                // caller's own authorities and either the mode is Referral or its AuthorityKind is
                // 3. Example: the caller's own authority in Referral mode with no reply is
                // disabled, while another authority with no reply stays enabled.
                bool hasDisable = (transactionAuthorityRepliesByCodes.Contains(authority.AuthorityCode))
                                 || (currentAuthority != null && (searchDto.AcMode == (byte)ACModes.Referral || currentAuthority.AuthorityKind == 3));
                lstTransAuthorities.Add(new TransAuthorityCustomForFeatureDto
                {
                    TransactionAuthorityCode = existingAuthority?.TransactionAuthorityCode,
                    IsSelected = existingAuthority != null,
                    IsDisabled = hasDisable,
                    TransactionCode = searchDto.TransactionCode,
                    AuthorityCode = authority.AuthorityCode,
                    AuthoritySerial = authority.AuthoritySerial,
                    AuthorityName = ApplicationContext.AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name,
                    ActionTypeCode = existingAuthority?.ActionTypeCode,
                    NeedReply = isPendingOnOneAuthority ? false : existingAuthority?.NeedReply
                });
            }

            return lstTransAuthorities;
        }

        /// <summary>
        /// Records that a copy of the transaction was sent to the listed authorities. It notifies
        /// the newly added authorities and those stored before but absent now. Returns true when
        /// such absent authorities existed, in which case their mail step ran too.
        /// </summary>
        public bool SendTransactionImageToAuthorities(List<TransactionAuthorityImageDto> transactionAuthorities, byte currentLocationCode, DateTime dateTime)
        {
            // LogData is handed to the unit of work before any write, so the commits below run
            // with it set.
            _unitOfWork.LogData = LogData;
            // The transaction and location list come from the first row. The list must be
            // non-empty or the indexing throws, and every row is treated as belonging to that one
            // transaction.
            var transactionCode = transactionAuthorities[0].TransactionCode;
            var locationCode = transactionAuthorities[0].locationCode;
            // Stamps the send time and acting user onto the caller's DTOs before mapping, so the
            // mapped entities carry them.
            transactionAuthorities.ForEach(p =>
            {
                p.SendImageDate = dateTime;
                p.SendImageBy = ApplicationContext.ConnectionManager.ActionBy;
            });

            // Copies already stored for the same transaction and locations, used to split
            // authorities into new and dropped.
            var dbTransactionAuthorities = _unitOfWork.TransactionAuthorityImageRepo.GetImageTransactionAuthorities(transactionCode, locationCode);

            var authoritiesCodes = transactionAuthorities.Select(p => p.AuthorityCode).ToList();
            // Authorities that had a copy but are missing from the new list. Example: stored 5, 7,
            // 9 and sent 7, 11 gives 5 and 9 here.
            var oldAuthoritiesCodes = dbTransactionAuthorities.Select(p => p.AuthorityCode).Except(authoritiesCodes).ToList();

            //Authorities Ids to add in history
            List<int> notExistingAuthorityCodes = new();
            // Collects the sent authorities with no stored copy. In the example above only 11 is
            // new, and it gets the new-authority notice.
            foreach (var transactionAuthorityModel in transactionAuthorities)
            {
                var existingAuthority = dbTransactionAuthorities.FirstOrDefault(p => p.AuthorityCode == transactionAuthorityModel.AuthorityCode);
                if (existingAuthority == null)
                {
                    notExistingAuthorityCodes.Add(transactionAuthorityModel.AuthorityCode);
                }
            }

            // Mapped after stamping, so each entity has SendImageDate and SendImageBy filled in.
            var listTransactionAuthorities = _mapper.Map<List<TransactionAuthorityImage>>(transactionAuthorities);

            var auditLogs = new List<AuditDataModel>();
            // Declared before the scope and filled inside it, because the mail step after the
            // scope needs the templates and user lists.
            var emailTemplate = new EmailTemplateDto();
            var emailTemplateForOldAuthorities = new EmailTemplateDto();

            var listNotificationUser = new List<SecurityUser>();

            var listNotificationForOldUser = new List<SecurityUser>();

            // In-app notifications link here, with the transaction code appended in the form
            // produced by EncryptUrl.
            const string notificationUrl = "/AdminComm/TransactionFlow?SrchTransactionCode=";
            string notificationUrlWithEncript = notificationUrl + EncryptionManager.EncryptUrl(transactionCode.ToString());

            using TransactionScope transaction = new(TransactionScopeOption.Required,
                new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }, TransactionScopeAsyncFlowOption.Enabled);

            // Writes the copy rows for the current location and the requested locations.
            _unitOfWork.TransactionAuthorityImageRepo.SaveSendTransactionImageAuthorities(listTransactionAuthorities, currentLocationCode, locationCode);

            // The first commit inside the scope. Its audit records start the list that is logged
            // once the scope has ended.
            auditLogs = _unitOfWork.CommitTransaction();

            // The new-authority template, filled with this transaction's details.
            emailTemplate = GetEmailTemplate(transactionCode, EmailTemplateCodes.TransactionHasNewAuthority);

            // Users of the newly added authorities. When nothing is new, the code list passed here
            // is empty.
            listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(notExistingAuthorityCodes);
            if (listNotificationUser != null)
            {
                // Adds in-app notifications for these users. The next commit saves them.
                SendNotificationToUser(transactionCode, emailTemplate, notificationUrlWithEncript, listNotificationUser.Select(p => p.SecurityUserCode).ToList());
            }

            // Dropped authorities are told with the new-action template instead of the
            // new-authority one.
            if (oldAuthoritiesCodes.Count > 0)
            {
                emailTemplateForOldAuthorities = GetEmailTemplate(transactionCode, EmailTemplateCodes.TransactionHasNewAction);

                listNotificationForOldUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(oldAuthoritiesCodes);

                if (listNotificationForOldUser != null)
                {
                    SendNotificationToUser(transactionCode, emailTemplateForOldAuthorities, notificationUrlWithEncript, listNotificationForOldUser.Select(p => p.SecurityUserCode).ToList());
                }
            }

            // The second commit saves the notifications inside the same scope as the copy rows.
            auditLogs.AddRange(_unitOfWork.CommitTransaction());

            transaction.Complete();
            // Ended here, so the reads that build the mails below run outside the completed scope.
            transaction.Dispose();

            // The audit records from both commits are logged only after the scope has been
            // completed and ended.
            _unitOfWork.LogSaveChangesData(auditLogs);

            // Mail goes out last, after both commits and the audit log, so the data and
            // notifications are saved before any mail is attempted.
            SendMail(transactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationUser, emailTemplate);

            // Reports whether dropped authorities existed and their mail step ran.
            var sendMailForOldAuthorities = false;
            if (oldAuthoritiesCodes.Count > 0)
            {
                SendMail(transactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationForOldUser, emailTemplateForOldAuthorities);
                sendMailForOldAuthorities = true;
            }
            return sendMailForOldAuthorities;
        }

        #endregion Send Transaction Image

        #region Send To Authorities

        /// <summary>
        /// Saves which authorities the transaction is assigned to, with their NeedReply flags. It
        /// writes a history row for each authority that is new or whose NeedReply changed, and
        /// notifies those authorities and the ones dropped from the list. Returns true when dropped
        /// authorities existed.
        /// </summary>
        public bool SendToAuthoritiesSave(TransFeatureSendToAuthoritiesSaveDto dto, DateTime dateTime)
        {
            _unitOfWork.LogData = LogData;
            // The transaction comes from the first row, so the list must be non-empty.
            var transactionCode = dto.TransactionAuthorities[0].TransactionCode;
            var DBTransactionAuthorities = _unitOfWork.TransactionAuthorityRepo.GetTransAuthoritiesByTransactionCode(transactionCode);

            var authoritiesCodes = dto.TransactionAuthorities.Select(p => p.AuthorityCode).ToList();
            // Stored assignments absent from the new list. Example: stored 5, 7 and sent 7, 11
            // gives 5.
            var oldAuthoritiesCodes = DBTransactionAuthorities.Select(p => p.AuthorityCode).Except(authoritiesCodes).ToList();

            //Authorities Ids to add in history
            var AuthortiesIdsToHistory = new List<int>();
            // An authority goes to history when it has no stored row or its NeedReply differs from
            // the stored one. Example: stored {5 true, 7 false} and sent {5 true, 7 true, 11
            // false} gives 7 and 11.
            foreach (var transactionAuthorityModel in dto.TransactionAuthorities)
            {
                var existingAuthority = DBTransactionAuthorities.FirstOrDefault(p => p.AuthorityCode == transactionAuthorityModel.AuthorityCode);
                if (existingAuthority == null || existingAuthority.NeedReply != transactionAuthorityModel.NeedReply)
                {
                    AuthortiesIdsToHistory.Add(transactionAuthorityModel.AuthorityCode);
                }
            }

            var lstTransactionAuthorities = _mapper.Map<List<AcTransactionAuthority>>(dto.TransactionAuthorities);

            List<AuditDataModel> auditLogs = new();
            EmailTemplateDto emailTemplate = new();
            EmailTemplateDto emailTemplateOld = new();

            List<SecurityUser> listNotificationUser = new();
            List<SecurityUser> listNotificationOldUser = new();

            using TransactionScope transaction = new(TransactionScopeOption.Required,
            new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }, TransactionScopeAsyncFlowOption.Enabled);


            // Saves the whole mapped list for the current location.
            _unitOfWork.TransactionAuthorityRepo.SaveTransactionAuthorities(lstTransactionAuthorities, dto.CurrentLocationCode);

            // History rows, and the lookup of the releasing authority, happen only when some
            // authority is new or changed.
            if (AuthortiesIdsToHistory.Any())
            {
                // The transaction's current status. A null status is stored as 0 through
                // GetValueOrDefault below.
                int? status = _unitOfWork.TransactionHistoryRepo.GetTransactionStatus(transactionCode);
                int userAuthorityCode;
                // Picks the releasing authority. A user with one authority uses it, and a null
                // code becomes 0. An internal transaction uses its own authority. Otherwise it
                // takes the first assigned authority the user also holds; First throws if there is
                // none.
                if (dto.UserAuthorities.Count == 1)
                {
                    userAuthorityCode = dto.UserAuthorities.First().AuthorityCode.GetValueOrDefault();

                }
                else if (dto.TransSource == (byte)TransactionSource.Internal)
                {
                    userAuthorityCode = _unitOfWork.TransactionRepo.GetAuthorityCodeByTransactionCode(transactionCode);
                }
                else
                {
                    userAuthorityCode = _unitOfWork.TransactionAuthorityRepo.GetTransactionAuthoritiesIdz(transactionCode).Intersect(dto.UserAuthorities.Select(p => p.AuthorityCode.GetValueOrDefault())).First();
                }

                var transactionHistories = new List<AcTransactionHistory>();
                // One history row per new or changed authority. That authority is the export side,
                // and the user's chosen authority is the release side.
                foreach (var authorityCodeToHistory in AuthortiesIdsToHistory)
                {
                    transactionHistories.Add(new AcTransactionHistory()
                    {
                        TransactionCode = transactionCode,
                        ChangeDate = dateTime,
                        AuthorityExportCode = authorityCodeToHistory,
                        AuthorityReleaseCode = userAuthorityCode,
                        ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime, 0),
                        ChangedBy = ApplicationContext.ConnectionManager.ActionBy,
                        TransactionStatusCode = status.GetValueOrDefault()
                    });
                }
                _unitOfWork.TransactionHistoryRepo.AddRangeHistories(transactionHistories);
            }
            // The first commit saves the assignments and history before the templates and
            // notifications are built.
            auditLogs = _unitOfWork.CommitTransaction();

            emailTemplate = GetEmailTemplate(transactionCode, EmailTemplateCodes.TransactionHasNewAuthority);
            // The history authorities are also the notification targets, so one whose NeedReply
            // changed is notified like a new one.
            listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(AuthortiesIdsToHistory);
            if (listNotificationUser != null)
            {
                // These notifications carry no link, unlike those for sent copies.
                SendNotificationToUser(transactionCode, emailTemplate, notificationUrl: null, listNotificationUser.Select(p => p.SecurityUserCode).ToList());
            }

            // Dropped authorities get the new-action template.
            if (oldAuthoritiesCodes.Count > 0)
            {
                emailTemplateOld = GetEmailTemplate(transactionCode, EmailTemplateCodes.TransactionHasNewAction);
                listNotificationOldUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(oldAuthoritiesCodes);
                if (listNotificationOldUser != null)
                {
                    SendNotificationToUser(transactionCode, emailTemplateOld, notificationUrl: null, listNotificationOldUser.Select(p => p.SecurityUserCode).ToList());
                }
            }

            // The second commit saves the notifications inside the scope.
            auditLogs.AddRange(_unitOfWork.CommitTransaction());

            transaction.Complete();
            // Ended here, so the reads that build the mails below run outside the completed scope.
            transaction.Dispose();

            // The audit records are logged after the scope ends and before any mail is sent.
            _unitOfWork.LogSaveChangesData(auditLogs);

            SendMail(transactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationUser, emailTemplate);

            // Reports whether dropped authorities existed and their mail step ran.
            var hasSendMailForOldAuthorities = false;
            if (oldAuthoritiesCodes.Count > 0)
            {
                SendMail(transactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationOldUser, emailTemplateOld);
                hasSendMailForOldAuthorities = true;
            }
            return hasSendMailForOldAuthorities;
        }

        #endregion Send To Authorities

        #region Close Transaction

        /// <summary>
        /// Closes the transaction for one of the user's authorities, which must be among those the
        /// transaction is pending on. It then marks the transaction's notifications closed. There
        /// is no scope and no mail here, and everything is saved by one Commit.
        /// </summary>
        public void CloseTransaction(TransFeatureCloseTransactionSaveDto dto, DateTime date)
        {
            _unitOfWork.LogData = LogData;
            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
            // If the user's authority is not pending, a CustomException with the localized
            // pending-on-another-authority message stops the close before any write. Value throws
            // if a pending entry has a null AuthorityCode.
            if (!GetPendingAuthorities(dto.TransactionCode, isPendingOnOneAuthority).Select(a => a.AuthorityCode.Value).ToList().Contains(dto.UserAuthorityCode))
            {
                throw new CustomException(AdminCommRes.MsgTransactionPendingOnAnotherAuthority);
            }
            // Same choice of releasing authority as in SendToAuthoritiesSave: the only authority,
            // the internal transaction's own, or the first assigned one the user holds.
            int userAuthorityCode;
            if (dto.UserAuthorities.Count == 1)
            {
                userAuthorityCode = dto.UserAuthorities.First().AuthorityCode.GetValueOrDefault();

            }
            else if (dto.TransSource == (int)TransactionSource.Internal)
            {
                userAuthorityCode = _unitOfWork.TransactionRepo.GetAuthorityCodeByTransactionCode(dto.TransactionCode);
            }
            else
            {
                userAuthorityCode = _unitOfWork.TransactionAuthorityRepo.GetTransactionAuthoritiesIdz(dto.TransactionCode).Intersect(dto.UserAuthorities.Select(p => p.AuthorityCode.GetValueOrDefault())).First();
            }

            // The four-argument CloseTransaction overload performs the close with the comment and
            // the chosen authority.
            CloseTransaction(dto.TransactionCode, date, dto.Comment, userAuthorityCode);
            // Passes the transaction code together with all of its reply codes to
            // UpdateNotificationClosed.
            var transactionAllReplyCodes = _unitOfWork.TransactionReplyRepo.GetAllReplyByTransCode(dto.TransactionCode);
            _unitOfWork.NotificationRepo.UpdateNotificationClosed(dto.TransactionCode, transactionAllReplyCodes);
            // A single Commit saves the close and the notification update together.
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Empties the listed admin-communication tables in the branch database and removes this
        /// module's notifications. It then deletes the transaction files folder, all under one
        /// TransactionScope.
        /// </summary>
        public void ClearTransactions(int id)
        {
            // All SQL here runs on the branch connection taken from the connection manager.
            string connectionString = ApplicationContext.ConnectionManager.BranchConnectionString;
            using TransactionScope scope = new(TransactionScopeOption.Required,
            new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }, TransactionScopeAsyncFlowOption.Enabled);
            // The deletes run in this list order, with detail tables such as
            // AC_TransactionReplyFile ahead of AC_TransactionReply and AC_Transaction near the
            // end. A new table must be placed after the tables whose rows refer to it.
            var tableNames = new List<string>{
                        "AC_TransactionAuthorityImage",
                        "AC_DecisionAuthority",
                        "AC_DecisionFile",
                        "AC_DecisionLocation",
                        "AC_Decision",
                        "AC_TransactionEnquiryReply",
                        "AC_TransactionEnquiry",
                        "AC_TransactionHistory",
                        "AC_TransactionReplyFile",
                        "AC_TransactionReply",
                        "AC_TransactionAuthority",
                        "AC_TransactionFile",
                        "AC_TransactionLocation",
                        "AC_TransactionNotes",
                        "AC_TransactionRelated",
                        "AC_Transaction",
                        "AC_EmpTransactionHistory",
                        "AC_EmpTransactionFile",
                        "AC_EmpTransaction"
            };
            // All delete statements are joined into one batch, and a single Execute call sends it.
            StringBuilder sqlQuery = new();
            foreach (var tableName in tableNames)
            {
                sqlQuery.AppendLine($"Delete From {tableName};");
            }
            DapperDataLayer.Execute(connectionString, sqlQuery.ToString());

            //delete notification
            RemoveNotification(connectionString);

            //delete transaction image
            var transactionImageFolder = ApplicationContext.AppConfiguration.AdminCommTransactionFolder;
            string transactionPath = Path.Combine(transactionImageFolder);
            // The folder and its contents are deleted only if it exists. This is a file-system
            // step that the scope cannot roll back.
            if (Directory.Exists(transactionPath))
            {
                Directory.Delete(transactionPath, true);
            }

            // Complete comes last, so an exception in any earlier step leaves the scope
            // uncompleted when it is disposed.
            scope.Complete();
        }
        /// <summary>
        /// Deletes the notification-user links first and the notifications second, both limited to
        /// template types whose AppModuleCode is 2. The links go first because they join to the
        /// notifications by NotificationCode.
        /// </summary>
        private void RemoveNotification(string branchConnection)
        {
            StringBuilder Query = new();
            Query.AppendLine("DELETE NU FROM notificationUser NU INNER JOIN Notification N ON NU.NotificationCode =N.NotificationCode");
            Query.AppendLine("INNER JOIN EmailTemplateType ETT ON N.NotificationTypeCode=ETT.EmailTemplateTypeCode");
            Query.AppendLine("WHERE ETT.AppModuleCode=2");
            DapperDataLayer.Execute(branchConnection, Query.ToString());

            Query = new();
            Query.AppendLine("DELETE N FROM notification N ");
            Query.AppendLine("INNER JOIN EmailTemplateType ETT ON N.NotificationTypeCode=ETT.EmailTemplateTypeCode");
            Query.AppendLine("WHERE ETT.AppModuleCode=2");
            DapperDataLayer.Execute(branchConnection, Query.ToString());
        }
        #endregion Close Transaction

        #region SendEmail

        /// <summary>
        /// Prepares the send-email screen with the stored SendEmail template and the authorities
        /// the user may write to.
        /// </summary>
        public TransFeaturePrepareSendEmailDto GetPrepareSendEmail(TransFeatureSendEmailSearch dto)
        {
            TransFeaturePrepareSendEmailDto model = new();
            //Get Email Template
            EmailTemplateModel emailTemplate = _unitOfWork.CommonRepo.GetEmailTemplate((int)EmailTemplateCodes.SendEmail);
            EmailTemplateDto emailTemplateDto = _mapper.Map<EmailTemplateDto>(emailTemplate);
            model.EmailTemplate = emailTemplateDto;

            model.AuthorityList = GetAuthorities(dto);
            return model;
        }
        /// <summary>
        /// Builds the recipient authorities. With TransSource 1, the list holds the assigned
        /// authorities, but only once the transaction is closed. Otherwise it starts with the
        /// transaction's own authority and, once closed, adds the assigned authorities that are not
        /// the user's own.
        /// </summary>
        private List<AuthorityDto> GetAuthorities(TransFeatureSendEmailSearch dto)
        {
            TransactionDetailDto transactionInfo = GetTransactionDetails(dto.TransactionCode);
            List<AuthorityDto> result = new();
            if (dto.TransSource == 1)
            {
                if (transactionInfo.TransactionStatusCode == TransactionStatus.Closed)
                {
                    List<AuthorityDto> lstAssignedToAuthorities = GetTransactionAuthoritiesInfo(transactionInfo.TransactionCode.GetValueOrDefault());
                    result.AddRange(lstAssignedToAuthorities);
                }
            }
            else
            {
                // GetById is used without a null check, so the transaction's authority must exist.
                var authority = _unitOfWork.AuthorityRepo.GetById(transactionInfo.AuthorityCode);
                result.Add(new AuthorityDto
                {
                    AuthorityCode = transactionInfo.AuthorityCode,
                    Name = transactionInfo.AuthorityName,
                    LocationCode = authority.LocationCode,
                    AuthorityKind = authority.AuthorityKind
                });

                if (transactionInfo.TransactionStatusCode == TransactionStatus.Closed)
                {
                    // Leaves out the user's own authorities, so a user does not email themselves.
                    List<AuthorityDto> lstAssignedToAuthorities = GetTransactionAuthoritiesInfo(transactionInfo.TransactionCode.GetValueOrDefault())
                                                                  .Where(p => !dto.UserAuthorities.Select(s => s.AuthorityCode).Contains(p.AuthorityCode)).ToList();
                    result.AddRange(lstAssignedToAuthorities);
                }
            }

            // For a multi-location transaction, only authorities of the caller's location stay,
            // and a caller with a Ceo authority also keeps Ceo authorities of any location.
            // Example: {A loc 1, B loc 2 Ceo, C loc 2} for a loc 1 caller gives A and B with Ceo,
            // or A alone without.
            if (transactionInfo.IsTransactionHasMultiLocation.GetValueOrDefault())
            {
                result = dto.UserAuthorities.Any(p => p.AuthorityKind == AuthorityKind.Ceo) ? result.Where(p => p.LocationCode == dto.LocationCode || p.AuthorityKind == AuthorityKind.Ceo).ToList() : result.Where(p => p.LocationCode == dto.LocationCode).ToList();

            }
            // True when the caller holds an AdminCommunication authority.
            var branchReferral = dto.UserAuthorities.Any(p => p.AuthorityKind == AuthorityKind.AdminCommunication);
            // In ReferralReply mode, a caller without such an authority gets the configured AC
            // authority added. This is skipped if the list already has an AdminCommunication
            // authority in the caller's location. The added entry has no LocationCode or
            // AuthorityKind set.
            if (dto.ACMode == (int)ACModes.ReferralReply && !branchReferral)
            {
                if (!IsAcExistInAuthorities(result, dto.LocationCode))
                {
                    var acAuthority = _unitOfWork.AuthorityRepo.GetById(dto.ACAuthorityCode);
                    result.Add(new AuthorityDto
                    {
                        AuthorityCode = dto.ACAuthorityCode,
                        Name = ApplicationContext.AppConfiguration.IsArabicLanguage ? acAuthority.Arabic_Name : acAuthority.Name,
                    });
                }
            }
          

            return result;
        }
        /// <summary>
        /// True when the list holds an AdminCommunication authority in the given location. Entries
        /// with no kind or location never match.
        /// </summary>
        private bool IsAcExistInAuthorities(IEnumerable<AuthorityDto> lstAuthorities, byte locationCode)
        {
            return lstAuthorities.Any(a => a.AuthorityKind == AuthorityKind.AdminCommunication &&
                                           a.LocationCode == locationCode);
        }
        /// <summary>
        /// Projects the transaction's assignments through AuthorityCodeNavigation, so the
        /// repository's rows must come with that navigation filled.
        /// </summary>
        public List<AuthorityDto> GetTransactionAuthoritiesInfo(int transactionCode)
        {
            return _unitOfWork.TransactionAuthorityRepo
                   .GetTransAuthoritiesByTransactionCode(transactionCode)
                   .Select(p => new AuthorityDto
                   {
                       AuthorityCode = p.AuthorityCode,
                       Name = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
                       LocationCode = p.AuthorityCodeNavigation.LocationCode,
                       AuthorityKind = p.AuthorityCodeNavigation.AuthorityKind
                   }).ToList();
        }

        /// <summary>
        /// Sends the user's own subject and body to every user of one authority. It creates in-app
        /// notifications, commits them, then sends mail. Returns true when that authority has at
        /// least one user.
        /// </summary>
        public bool SaveSendEmail(TransFeatureSendEmailSaveDto dto)
        {
            _unitOfWork.LogData = LogData;
            // The template is built here instead of loaded. Its SendEmail type code is what
            // GetToMailingList receives in SendMail.
            var emailTemplateDto = new EmailTemplateDto
            {
                Subject = dto.Subject,
                Body = GetCustomEmailTemplate(dto.TransactionCode, dto.Body),
                EmailTemplateTypeCode = (int)EmailTemplateCodes.SendEmail
            };

            List<SecurityUser> listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { dto.AuthorityCode });

            SendNotificationToUser(dto.TransactionCode, emailTemplateDto, dto.NotificationUrl, listNotificationUser.Select(p => p.SecurityUserCode).ToList());
            // The notifications are committed before the mail is sent.
            _unitOfWork.Commit();
            SendMail(dto.TransactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationUser, emailTemplateDto);
            return listNotificationUser != null && listNotificationUser.Count > 0;
        }

        private string GetCustomEmailTemplate(int transactionCode, string body)
        {
            // Summary details of the transaction in the configured language, the same source
            // GetEmailTemplate uses.
            TransactionMinDetailModel transactionMinDetail = _unitOfWork.TransactionRepo.GetTransactionMinDetail(transactionCode, ApplicationContext.AppConfiguration.IsArabicLanguage);

            var parameters = new TransactionFields
            {
                TransactionEncode = transactionMinDetail.TransactionEncode,
                ReleaseAuthority = transactionMinDetail.AuthorityName,
                TransactionDate = transactionMinDetail.TransactionDate.ToString("yyyy-MM-dd"),
                PriorityDegree = transactionMinDetail.PriorityDegreeName,
                TransactionKind = transactionMinDetail.IsExternal ? AdminCommRes.MsgExternal : AdminCommRes.MsgInternal,
                Subject = transactionMinDetail.Subject,
                Body = transactionMinDetail.Body
            };
            // The body is the user's own text: its @Model.<field> placeholders are filled in as
            // text, and nothing in it is compiled or run as a template.
            foreach (var property in typeof(TransactionFields).GetProperties())
                body = body?.Replace("@Model." + property.Name, System.Net.WebUtility.HtmlEncode(Convert.ToString(property.GetValue(parameters))));
            return body;
        }
        #endregion SendEmail

        #region Referral to main company

        /// <summary>
        /// Data for the referral screen: the main location's Ceo authority, the user's authorities
        /// in the given location, and that location's authorities. Names are prefixed by serial, so
        /// serial 12 with name Finance gives "12-Finance".
        /// </summary>
        public FeaturePrepareReferralMainCompanyDto GetPrepareReferralToMainCompany(int id, byte mainLocationCode, byte locationCode)
        {
            FeaturePrepareReferralMainCompanyDto result = new()
            {
                AuthorityCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(mainLocationCode, AuthorityKind.Ceo),
                UserAuthorities = GetUserAuthorities(ApplicationContext.ConnectionManager.ActionBy, locationCode),
                LocationAuthorityList = _unitOfWork.AuthorityRepo.GetAuthorityByLocation(locationCode).Select(p => new AuthorityDto
                {
                    AuthorityCode = p.AuthorityCode,
                    AuthoritySerial = p.AuthoritySerial,
                    Name = p.AuthoritySerial + "-" + p.Name,
                    Arabic_Name = p.AuthoritySerial + "-" + p.Arabic_Name,
                    ExternalAuthoritySerial = p.ExternalAuthoritySerial
                }).ToList()         
            };
            return result;
        }

        /// <summary>
        /// Refers the transaction to the main location. It adds a reply from the releasing
        /// authority and records a Referred history row aimed at the main location's authority.
        /// That authority's users get two notices and two mails. Returns true when it has users.
        /// </summary>
        public bool SaveReferralToMainCompany(FeatureReferralMainCompanySaveDto dto, DateTime date)
        {
            _unitOfWork.LogData = LogData;
            // In ReferralReply mode the target is the main location's AdminCommunication
            // authority; otherwise it is the Ceo authority.
            var exportAuthorityCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(dto.MainLocationCode, dto.ACMode == (int)ACModes.ReferralReply ? AuthorityKind.AdminCommunication : AuthorityKind.Ceo);
            AcTransactionReply reply = new();

            List<AuditDataModel> auditLogs = new();
            EmailTemplateDto emailTemplate = new();
            EmailTemplateDto emailTemplateForReply = new();

            List<SecurityUser> listNotificationUser = new();
            // The first code is for the notice to the target authority. The other two are the
            // reply templates for a closed reply and a stopped reply.
            const EmailTemplateCodes emailTemplateCodeForExportCeo = EmailTemplateCodes.TransactionReferredToUnitOfLocation;
            const EmailTemplateCodes emailTemplateCodeForReleaseCurrentLocation = EmailTemplateCodes.InquiryReplyForCompany;
            const EmailTemplateCodes emailTemplateCodeForCurrentLocation = EmailTemplateCodes.InquiryReplyStopped;

            using TransactionScope transaction = new(TransactionScopeOption.Required,
                new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }, TransactionScopeAsyncFlowOption.Enabled);

            #region Insert Reply

            reply.TransactionCode = dto.TransactionCode;
            // The reply is Stopped in ReferralReply mode and Closed otherwise. This status later
            // picks the reply template.
            reply.ReplyStatusCode = dto.ACMode == (int)ACModes.ReferralReply ? TransactionStatus.Stopped : TransactionStatus.Closed;
            reply.AuthorityCode = dto.ReleaseAuthorityCode;
            reply.ExportAuthorityCode = dto.ExportAuthorityCode;
            reply.ReplyBody = dto.Comment;
            reply.CreatedBy = ApplicationContext.ConnectionManager.ActionBy;
            reply.CreationDate = date;
            reply.CreationDateHijri = DateUtilities.ConvertDateToHijri(date, 0);
            // Both the reply and its body are saved with the Open confidentiality degree.
            reply.ConfidentialityDegree = (int)ConfidentialityDegree.Open;
            reply.BodyConfidentialityDegree = (int)ConfidentialityDegree.Open;
            _unitOfWork.TransactionReplyRepo.Add(reply);

            // Committed first, so that reply.TransactionReplyCode, which the history row and the
            // reply template read below, holds the saved reply's code.
            auditLogs = _unitOfWork.CommitTransaction();

            #endregion

            #region Update transaction and add history
            var transHistory = new AcTransactionHistory();
            transHistory.TransactionStatusCode = TransactionStatus.Referred;
            transHistory.ChangedBy = ApplicationContext.ConnectionManager.ActionBy;
            transHistory.ChangeDate = date;
            transHistory.ChangeDateHijri = DateUtilities.ConvertDateToHijri(date, 0);
            transHistory.AuthorityReleaseCode = dto.ReleaseAuthorityCode;
            // The history's export side is the looked-up main-location authority. The repository
            // call below also receives dto.ExportAuthorityCode and the main location.
            transHistory.AuthorityExportCode = exportAuthorityCode;
            transHistory.TransactionCode = dto.TransactionCode;
            transHistory.TransactionReplyCode = reply.TransactionReplyCode;

            // The repository applies the referral to the transaction together with this history
            // row.
            _unitOfWork.TransactionRepo.ReferralTransactionToMainCompany(transHistory, dto.MainLocationCode, dto.ExportAuthorityCode);

            auditLogs.AddRange(_unitOfWork.CommitTransaction());

            #endregion

            #region Notifications for CEO ExportAuthorityCode
            emailTemplate = GetEmailTemplate(dto.TransactionCode, emailTemplateCodeForExportCeo);

            listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int> { exportAuthorityCode });
            // Both notices are created only when the target authority has users. Otherwise no
            // notification or mail follows.
            if (listNotificationUser != null && listNotificationUser.Count > 0)
            {
                SendNotificationToUser(dto.TransactionCode, emailTemplate, notificationUrl: null,
                    listNotificationUser.Select(p => p.SecurityUserCode).ToList());

                //Add Final Reply email
                var emailTemplateCodeReleaseCurrentLocation = reply.ReplyStatusCode == TransactionStatus.Stopped ?
                                                   emailTemplateCodeForCurrentLocation :
                                                   emailTemplateCodeForReleaseCurrentLocation;
                // A Stopped reply uses InquiryReplyStopped and a Closed one uses
                // InquiryReplyForCompany, filled from the reply just saved.
                emailTemplateForReply = GetReplyEmailTemplate(reply.TransactionReplyCode, emailTemplateCodeReleaseCurrentLocation);
                SendNotificationToUser(dto.TransactionCode, emailTemplateForReply, notificationUrl: null,
                   listNotificationUser.Select(p => p.SecurityUserCode).ToList());
            }

            // The third commit saves the notifications inside the scope.
            auditLogs.AddRange(_unitOfWork.CommitTransaction());

            #endregion

            transaction.Complete();
            // Ended here, so the reads that build the mails below run outside the completed scope.
            transaction.Dispose();

            _unitOfWork.LogSaveChangesData(auditLogs);

            var isSentMail = false;
            // The same condition as the notices, so mail goes only where notifications were
            // created.
            if (listNotificationUser != null && listNotificationUser.Count > 0)
            {
                SendMail(dto.TransactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationUser, emailTemplate);
                SendMail(dto.TransactionCode, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationUser, emailTemplateForReply);
                isSentMail = true;
            }
            return isSentMail;
        }

        #endregion

        /// <summary>
        /// Reads the one-authority setting and forwards to the two-argument overload.
        /// </summary>
        public List<AuthorityDto> GetPendingAuthorities(int transactionCode)
        {
            var isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));

            return GetPendingAuthorities(transactionCode, isPendingOnOneAuthority);
        }

        #region Revoke Referral

        /// <summary>
        /// Takes back a referral. With the AcCanExportTransaction setting on, it calls
        /// RevokeSkippedTransaction with the user's authority; otherwise it calls
        /// RevokeTransaction. It then notifies the authorities that were pending before the revoke.
        /// Returns true when they have users.
        /// </summary>
        public bool RevokeTransactionReferral(int id, int aCAuthorityCode, int userAuthorityCode, string notificationUrl, DateTime date)
        {
            _unitOfWork.LogData = LogData;
            List<AuditDataModel> auditLogs = new();
            EmailTemplateDto emailTemplate = new();
            List<SecurityUser> listNotificationUser = new();

            bool isPendingOnOneAuthority = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.ACPendingOnOneAuthority)));
            bool canExport = Convert.ToBoolean(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.AcCanExportTransaction)));

            using TransactionScope transaction = new(TransactionScopeOption.Required,
                new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }, TransactionScopeAsyncFlowOption.Enabled);

            // Read before the revoke runs, so the notice goes to the authorities the transaction
            // was pending on until now.
            var lstPendingAuthorities = GetPendingAuthorities(id, isPendingOnOneAuthority)
                                        .Select(a => a.AuthorityCode.Value).ToList();

            // The Hijri date is computed once and given to whichever revoke runs.
            var arabicDate = DateUtilities.ConvertDateToHijri(date, 0);
            if (canExport)
            {
                RevokeSkippedTransaction(id, aCAuthorityCode, date, arabicDate, ApplicationContext.ConnectionManager.ActionBy, userAuthorityCode);
            }
            else
            {
                RevokeTransaction(id, aCAuthorityCode, date, arabicDate, ApplicationContext.ConnectionManager.ActionBy);
            }

            // The first commit saves the revoke before notifications are built.
            auditLogs = _unitOfWork.CommitTransaction();

            emailTemplate = GetEmailTemplate(id, EmailTemplateCodes.TransactionHasNewAction);

            listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(lstPendingAuthorities);
            if (listNotificationUser != null && listNotificationUser.Count > 0)
            {
                // These notifications use the link supplied by the caller.
                SendNotificationToUser(id, emailTemplate, notificationUrl,
                    listNotificationUser.Select(p => p.SecurityUserCode).ToList());
            }

            // The second commit saves the notifications inside the scope.
            auditLogs.AddRange(_unitOfWork.CommitTransaction());

            transaction.Complete();
            // Ended here, so the reads that build the mails below run outside the completed scope.
            transaction.Dispose();

            _unitOfWork.LogSaveChangesData(auditLogs);

            var isSentMail = false;

            if (listNotificationUser != null && listNotificationUser.Count > 0)
            {
                SendMail(id, ApplicationContext.AppConfiguration.EmailFilesFolder, listNotificationUser, emailTemplate);
                isSentMail = true;
            }
            return isSentMail;
        }

        #endregion RevokeReferral

        #region GetPendingTransactionLocation

        /// <summary>
        /// For each location of the acting user, counts pending transactions through
        /// IncomingTransactionAppService. The counting rules live there; this method only varies
        /// the location and authorities.
        /// </summary>
        public List<PendingTransactionLocationDto> GetPendingTransactionLocation(TransactionSearch search)
        {
            var result = new List<PendingTransactionLocationDto>();
            // The acting user's locations, with names in both languages, read once.
            var userLocations = _unitOfWork.Repository<SecurityUserLocation>().GetAllQueryable()
                                 .Where(p => p.SecurityUserCode == ApplicationContext.ConnectionManager.ActionBy).Select(p => new PendingTransactionLocationDto
                                 {
                                     LocationCode = p.LocationCode,
                                     LocationName = p.LocationCodeNavigation.Name,
                                     LocationNameAr = p.LocationCodeNavigation.Arabic_Name
                                 }).ToList();
            foreach (var userLocation in userLocations)
            {
                // Authorities of search.SrchSecurityUserCode in this location, without deleted
                // links. They are written into the caller's search object, which each pass
                // overwrites, so afterwards it holds the last location's values.
                search.MyAuthoritiesIdz = _unitOfWork.SecurityUserAuthorityRepo.GetAllQueryable().Where(p => !p.IsDeleted).Where(w => w.SecurityUserCode == search.SrchSecurityUserCode && w.AuthorityCodeNavigation.LocationCode == userLocation.LocationCode)
                                                        .Select(a => (int?)a.AuthorityCode).ToList();
                var obj = new PendingTransactionLocationDto();
                obj.LocationCode = userLocation.LocationCode;
                obj.LocationName = userLocation.LocationName;
                obj.LocationNameAr = userLocation.LocationNameAr;
                search.LocationCode = userLocation.LocationCode;
                // A new service is created per location, sharing this unit of work and mapper.
                obj.PendingTransactionCount = new IncomingTransactionAppService(_unitOfWork, _mapper).GetPendingTransactionsCount(search);
                result.Add(obj);
            }
            return result;
        }
        #endregion
        #region Private
        /// <summary>
        /// Forwards to TelleTorHelper, reordering the arguments. Callers commit afterwards to save
        /// the notifications.
        /// </summary>
        private void SendNotificationToUser(int entityCode, EmailTemplateDto emailTemplate, string notificationUrl, List<int> listNotificationUser)
        {
            TelleTorHelper.SendNotificationToUser(_unitOfWork, listNotificationUser, entityCode, emailTemplate, notificationUrl);
        }

        /// <summary>
        /// Resolves the mailing list for the users and the template type, then starts
        /// SendMailWithEmbeddedImagesAsync without awaiting it. Returns false when no address
        /// results. The notificationUrl parameter receives the email files folder from every caller
        /// here and is passed on as the last argument.
        /// </summary>
        private bool SendMail(int entityCode, string notificationUrl, List<SecurityUser> listNotificationUser, EmailTemplateDto emailTemplate)
        {
            var usersEmail = _unitOfWork.CommonRepo.GetToMailingList(listNotificationUser, emailTemplate.EmailTemplateTypeCode);
            if (usersEmail != null && usersEmail.Any())
            {
                SharedKernel.BLL.ExtensionMethods.SendMailWithEmbeddedImagesAsync(SystemModules.AdminCommunication, usersEmail, new List<EmployeeDto>(), null, emailTemplate.Subject, emailTemplate.Body,
                         entityCode, ApplicationContext.ConnectionManager.ActionBy, SendMailData.IsSendMail, SendMailData.IsGeneralPassword,
                         ApplicationContext.AppConfiguration.BranchConnectionString, notificationUrl);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the stored template of the given code and renders only its body against the
        /// transaction's summary fields. The subject stays as stored. The date is formatted with
        /// the yyyy-MM-dd pattern.
        /// </summary>
        private EmailTemplateDto GetEmailTemplate(int entityCode, EmailTemplateCodes emailTemplateCode)
        {
            TransactionMinDetailModel transactionMinDetail = _unitOfWork.TransactionRepo.GetTransactionMinDetail(entityCode, ApplicationContext.AppConfiguration.IsArabicLanguage);

            EmailTemplateModel emailTemplate = _unitOfWork.CommonRepo.GetEmailTemplate((int)emailTemplateCode);
            var emailTemplateDto = _mapper.Map<EmailTemplateDto>(emailTemplate);

            var parameters = new TransactionFields
            {
                TransactionEncode = transactionMinDetail.TransactionEncode,
                ReleaseAuthority = transactionMinDetail.AuthorityName,
                TransactionDate = transactionMinDetail.TransactionDate.ToString("yyyy-MM-dd"),
                PriorityDegree = transactionMinDetail.PriorityDegreeName,
                TransactionKind = transactionMinDetail.IsExternal ? AdminCommRes.MsgExternal : AdminCommRes.MsgInternal,
                Subject = transactionMinDetail.Subject,
                Body = transactionMinDetail.Body
            };

            // Stored templates go through RazorParse. The user-written body in
            // GetCustomEmailTemplate only gets text replacement.
            emailTemplateDto.Body = ExtentionMethods.RazorParse(emailTemplateDto.Body, parameters);

            return emailTemplateDto;
        }

        /// <summary>
        /// Like GetEmailTemplate, but fills TransactionReplyFields from one reply's details. The
        /// reply time is formatted with the yyyy-MM-dd HH:mm:ss pattern.
        /// </summary>
        private EmailTemplateDto GetReplyEmailTemplate(int transactionReplyCode, EmailTemplateCodes emailTemplateCode)
        {
            TransactionReplyDetailDto replyDetail = GetReplyMinDetail(transactionReplyCode);

            EmailTemplateModel emailTemplate = _unitOfWork.CommonRepo.GetEmailTemplate((int)emailTemplateCode);
            var emailTemplateDto = _mapper.Map<EmailTemplateDto>(emailTemplate);

            var parameters = new TransactionReplyFields
            {
                TransactionEncode = replyDetail.TransactionEncode,
                AuthorityName = replyDetail.AuthorityName,
                CreatedByName = replyDetail.CreatedByName,
                ReplyDate = replyDetail.CreationDate.ToString("yyyy-MM-dd HH:mm:ss"),
                Comment = replyDetail.ReplyBody
            };

            // Only the body is rendered. The subject is sent as stored.
            emailTemplateDto.Body = ExtentionMethods.RazorParse(emailTemplateDto.Body, parameters);

            return emailTemplateDto;
        }
        #endregion
    }
}
