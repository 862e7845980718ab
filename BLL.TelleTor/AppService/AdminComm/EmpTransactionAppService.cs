/*
 * Runs employee transactions through their whole lifecycle: searching and archiving them, creating
 * and editing them with attached files, routing them between users, and closing, deleting or
 * marking them received. Routing either follows a track, whose numbered steps each name a user
 * type, or uses a user type picked directly. Every hand-off is stored as a history row, and later
 * calls read that row's StepNumber and ToUserCode back to find where the acting user stands. Each
 * write copies LogData onto the shared unit of work, commits inside a ReadCommitted
 * TransactionScope, logs the collected audit data after the scope, and only then sends mail. One
 * EmailTemplateDto instance is rendered by the notification step and then reused by the mail step,
 * so notification must run first.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using DAL.TelleTor.UnitOfWork;
using LoggingDB;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.Global;
using SharedKernel.TelleTor;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Transactions;
using SharedKernel.BLL;
using SharedKernel.Global.Entities;
using Microsoft.EntityFrameworkCore;
using BLL.TelleTor.Helper;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class EmpTransactionAppService : IEmpTransactionAppService, ILogData, ISendMailData
    {
        #region Properties
        /// <summary>
        /// Every repository call and commit in this class goes through this one unit of work. Each
        /// write first copies LogData onto it, so the audit data returned by its commits is
        /// attributed to the caller.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Audit context supplied by the caller. Each write method copies it onto the unit of work
        /// before touching repositories, so it must be set before Add, Edit, Delete,
        /// CloseTransaction or any routing call.
        /// </summary>
        public LogData LogData
        {
            get;
            set;
        }
        /// <summary>
        /// Read only by SendMail, for its IsSendMail and IsGeneralPassword flags. It is
        /// dereferenced there without a check, so it must be assigned before any call that reaches
        /// SendMail.
        /// </summary>
        public SendMailData SendMailData
        {
            get;
            set;
        }
        #endregion

        #region Constructor 
        public EmpTransactionAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            this._unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        #endregion

        #region get all 
        /// <summary>
        /// Builds the main grid: transactions at the given location that the searching user created
        /// or was ever sent. Each optional filter is skipped when its search value is null or
        /// empty. SrchUserCode is read with .Value, so it must be set.
        /// </summary>
        public PagingResult<EmpTransactionGridDto> GetEmpTransactionsSearch(EmpTransactionSearchDto search)
        {
            // The UTC year separates current work from the archive. A transaction dated this year
            // always shows here; one from an earlier year shows only while its status is not
            // Close. GetEmpArchievedTransactions uses the exact complement, so every matching row
            // lands in exactly one of the two lists.
            int year = DateTime.UtcNow.Year;
            // Subject is cut to 30 characters plus " ...": a 45-character subject shows its first
            // 30 characters and the marker, while one of 30 or fewer is unchanged. CanReferral is
            // true when the newest history row by ChangeDate is addressed to the searching user.
            // IsReceived takes IsRecieved from the newest row addressed to that user, and is true
            // when no row is addressed to them, as for a creator who never received it. Results
            // are ordered newest first, then paged.
            var data = _unitOfWork.EmpTransactionRepo.GetAllQueryable()
            .Where(p => p.LocationCode == search.SrchLocationCode)
            .Where(p => p.CreatedBy == search.SrchUserCode || p.TransactionHistories.Select(s => s.ToUserCode).Contains(search.SrchUserCode.Value))
            .Where(p => string.IsNullOrEmpty(search.SrchSubject) || p.Subject.Contains(search.SrchSubject))
            .Where(p => search.SrchTransactionDate == null || p.TransactionDate.Date >= search.SrchTransactionDate)
            .Where(p => search.SrchToTransactionDate == null || p.TransactionDate.Date <= search.SrchToTransactionDate)
            .Where(p => search.SrchPriorityDegreeCode == null || p.PriorityDegreeCode == search.SrchPriorityDegreeCode)
            .Where(p => search.SrchTransactionTypeCode == null || p.TransactionTypeCode == search.SrchTransactionTypeCode)
            .Where(p => search.SrchEmpTransactionStatusCode == null || p.EmpTransactionStatusCode == search.SrchEmpTransactionStatusCode)
            .Where(p => search.SrchEmployeeCode == null || p.EmployeeCode == search.SrchEmployeeCode)
            .Where(p => p.TransactionDate.Year == year
                        || ((p.TransactionDate.Year != year) && (p.EmpTransactionStatusCode != (int)EmpTransactionStatuses.Close)))
            .Select(p => new EmpTransactionGridDto
            {
                EmpTransactionCode = p.EmpTransactionCode,
                TransactionDate = p.TransactionDate,
                Subject = (p.Subject.Length > 30 ? p.Subject.Substring(0, 30) + " ..." : p.Subject),
                PriorityDegreeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.PriorityDegreeCodeNavigation.Arabic_Name : p.PriorityDegreeCodeNavigation.Name,
                EmpTransactionStatusCode = p.EmpTransactionStatusCode,
                EmpTransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.EmpTransactionStatusCodeNavigation.Arabic_Name : p.EmpTransactionStatusCodeNavigation.Name,
                StatusColor = p.EmpTransactionStatusCodeNavigation.StatusColor,
                CreatedBy = p.CreatedBy,
                EmployeeName = p.EmployeeCodeNavigation.EmployeeCode + " - " + (ApplicationContext.AppConfiguration.IsArabicLanguage ? p.EmployeeCodeNavigation.Arabic_Name : p.EmployeeCodeNavigation.Name),
                TransactionTypeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionTypeCodeNavigation.Arabic_Name : p.TransactionTypeCodeNavigation.Name,
                RoutingType = p.RoutingType,
                CanReferral = p.TransactionHistories.OrderByDescending(p => p.ChangeDate).FirstOrDefault().ToUserCode == search.SrchUserCode,
                IsTransferredToAdmins = p.IsTransferredToAdmins,
                PriorityDegreeColor = p.PriorityDegreeCodeNavigation.DegreeColor,
                IsReceived = p.TransactionHistories.Any(a => a.ToUserCode == search.SrchUserCode) == true ?
                p.TransactionHistories.Where(a => a.ToUserCode == search.SrchUserCode).OrderByDescending(o => o.ChangeDate).Select(s => s.IsRecieved).FirstOrDefault() :
                true
            })
            .OrderByDescending(p => p.TransactionDate)
            .ToPagingResult(search.PagingRequest);

            // Falls back to an empty page if the paging extension yields null, so callers never
            // receive null.
            return data ?? new PagingResult<EmpTransactionGridDto>();
        }
        /// <summary>
        /// Lists every hand-off of one transaction with localized status and user names. No
        /// ordering is applied, so rows arrive in database order; an id with no history gives an
        /// empty list.
        /// </summary>
        public List<EmpTransactionHistoryDto> GetEmpTransactionHistory(int id)
          => _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
             .Where(p => p.EmpTransactionCode == id)
             .Select(x =>
             new EmpTransactionHistoryDto()
             {
                 EmpTransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.EmpTransactionStatusCodeNavigation.Arabic_Name : x.EmpTransactionStatusCodeNavigation.Name,
                 ChangeDate = x.ChangeDate,
                 FromUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.FromUserCodeNavigation.Arabic_Name : x.FromUserCodeNavigation.Name,
                 ToUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.ToUserCodeNavigation.Arabic_Name : x.ToUserCodeNavigation.Name,
                 Comment = x.Comment,
                 IsRecieved = x.IsRecieved,
                 ReceivingDate = x.ReceivingDate
             }).ToList();
        #endregion

        #region add - edit
        /// <summary>
        /// Loads the entity by key and maps it to the DTO used by the add and edit forms.
        /// </summary>
        public EmpTransactionDto GetById(int id)
        {
            var model = _unitOfWork.EmpTransactionRepo.GetById(id);
            return _mapper.Map<EmpTransactionDto>(model);
        }
        /// <summary>
        /// Creates a transaction and returns whether mail went to the routed recipient. Only status
        /// Update triggers routing: its first history row is appended to the DTO before mapping, so
        /// it is saved together with the transaction. For any other status userId stays 0 and no
        /// notification or mail is produced.
        /// </summary>
        public bool Add(EmpTransactionDto model)
        {
            _unitOfWork.LogData = LogData;
            bool isSendMail = false;
            // Must run before the mapping below. It appends the new history row to
            // model.TransactionHistories, and it throws CustomException when no user matches the
            // target type, which stops the call before anything is written.
            int userId = this.ValidationEmpStatusAndAddTransHistory(model, true);
            AcEmpTransaction entity = _mapper.Map<AcEmpTransaction>(model);

            List<AuditDataModel> auditData = new List<AuditDataModel>();

            // Loaded outside the scope. SendNotificationToUser renders this same instance's Body
            // in place, and SendMail later sends that rendered body.
            var empTransactionAddTmplt = _unitOfWork.CommonRepo.GetEmailTemplate((int)SharedKernel.TelleTor.EmailTemplateCodes.AddEmployeeTransaction);
            var empTransactionAddTmpltDto = _mapper.Map<EmailTemplateDto>(empTransactionAddTmplt);
            using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required,
                new TransactionOptions()
                {
                    IsolationLevel = IsolationLevel.ReadCommitted,
                    Timeout = TransactionManager.MaximumTimeout
                }, TransactionScopeAsyncFlowOption.Enabled))
            {
                // The first commit is needed to obtain the generated EmpTransactionCode, which
                // names the file folder and is rendered into the notification.
                _unitOfWork.EmpTransactionRepo.Add(entity);
                auditData.AddRange(_unitOfWork.CommitTransaction());

                model.EmpTransactionCode = entity.EmpTransactionCode;

                // Files are written only after the row exists, because the folder is named after
                // the new code. An exception here leaves the scope uncompleted, so the insert
                // rolls back.
                this.SaveEmpTransactionFiles(model.EmpTransactionCode, model.TransactionFiles);
                if (model.EmpTransactionStatusCode == (int)EmpTransactionStatuses.Update)
                {
                    this.SendNotificationToUser(model.EmpTransactionCode.GetValueOrDefault(), empTransactionAddTmpltDto, model.NotificationUrl, userId);
                }

                // The second commit persists what the notification step staged; its audit entries
                // join the first batch.
                auditData.AddRange(_unitOfWork.CommitTransaction());
                // Complete is reached only when every step above succeeded; an exception before it
                // rolls back both commits.
                transactionScope.Complete();
            }
            // Audit data is logged only after the scope ends, so a rolled-back attempt never
            // reaches the log.
            _unitOfWork.LogSaveChangesData(auditData);
            // Mail is sent after the database work has committed, so a mail failure cannot roll
            // back saved data.
            if (model.EmpTransactionStatusCode == (int)EmpTransactionStatuses.Update)
            {
                isSendMail = this.SendMail(model.EmpTransactionCode.GetValueOrDefault(), model.NotificationUrl, userId, empTransactionAddTmpltDto);
            }
            return isSendMail;
        }
        /// <summary>
        /// Follows the same flow as Add but commits once, since the transaction code already
        /// exists. It uses the same template code as Add.
        /// </summary>
        public bool Edit(EmpTransactionDto model)
        {
            bool isSendMail = false;
            _unitOfWork.LogData = LogData;
            int userId = this.ValidationEmpStatusAndAddTransHistory(model, false);
            // Stamps every history row, including the one just appended, with this transaction's
            // code so the mapped entity links them.
            model.TransactionHistories.ForEach(p => p.EmpTransactionCode = model.EmpTransactionCode.GetValueOrDefault());
            AcEmpTransaction entity = _mapper.Map<AcEmpTransaction>(model);

            var empTransactionEditTmplt = _unitOfWork.CommonRepo.GetEmailTemplate((int)SharedKernel.TelleTor.EmailTemplateCodes.AddEmployeeTransaction);
            var empTransactionEditTmpltDto = _mapper.Map<EmailTemplateDto>(empTransactionEditTmplt);

            List<AuditDataModel> auditData = new List<AuditDataModel>();
            using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required,
                new TransactionOptions()
                {
                    IsolationLevel = IsolationLevel.ReadCommitted,
                    Timeout = TransactionManager.MaximumTimeout
                }, TransactionScopeAsyncFlowOption.Enabled))
            {
                _unitOfWork.EmpTransactionRepo.Edit(entity);

                this.SaveEmpTransactionFiles(model.EmpTransactionCode, model.TransactionFiles);
                if (model.EmpTransactionStatusCode == (int)EmpTransactionStatuses.Update)
                {
                    this.SendNotificationToUser(model.EmpTransactionCode.GetValueOrDefault(), empTransactionEditTmpltDto, model.NotificationUrl, userId);
                }

                // Assigned rather than appended, because this scope commits only once.
                auditData = _unitOfWork.CommitTransaction();
                transactionScope.Complete();
            }
            _unitOfWork.LogSaveChangesData(auditData);
            if (model.EmpTransactionStatusCode == (int)EmpTransactionStatuses.Update)
            {
                isSendMail = this.SendMail(model.EmpTransactionCode.GetValueOrDefault(), model.NotificationUrl, userId, empTransactionEditTmpltDto);
            }
            return isSendMail;
        }
        /// <summary>
        /// Renders the template against the stored transaction and notifies exactly one user
        /// through TelleTorHelper. The template's Body is replaced in place, so callers reuse the
        /// rendered instance for mail.
        /// </summary>
        private void SendNotificationToUser(int empTransactionCode, EmailTemplateDto emailTemplate, string notificationUrl, int userId)
        {
            var empTransactionNotifyTmpltDto = GetEmailTemplate(empTransactionCode, emailTemplate);
            List<int> ids = new List<int>() { userId };
            TelleTorHelper.SendNotificationToUser(_unitOfWork, ids, empTransactionCode, empTransactionNotifyTmpltDto, notificationUrl);
        }
        /// <summary>
        /// Only status Update routes the transaction; for any other status it returns 0 and leaves
        /// the DTO untouched. Under System routing the target type is the user type on track step 1
        /// and the sender is the transaction's employee. Under User routing the type comes from the
        /// DTO and the sender is the employee linked to the acting security user.
        /// GetUserIdByUserType turns that pair into a user id, with 0 meaning none.
        /// </summary>
        private int ValidationEmpStatusAndAddTransHistory(EmpTransactionDto model, bool isAdd)
        {
            int userId = 0;

            if (model.EmpTransactionStatusCode == (int)EmpTransactionStatuses.Update)
            {
                int toUserType;
                int fromUser;
                EmpTransactionHistoryDto transactionHistory;

                if (model.RoutingType == (int)EmpTransactionRoutings.System)
                {
                    // Step 1 is a track's entry point; GetNextUserTypeForTransaction moves the
                    // transaction to higher steps from there.
                    toUserType = _unitOfWork.Repository<AcTrackDetail>().GetAllQueryable()
                        .Where(p => p.TrackCode == model.TrackCode.GetValueOrDefault()
                        && p.StepNumber == 1).Select(p => p.UserTypeCode)
                        .FirstOrDefault();
                    fromUser = model.EmployeeCode;

                }
                else
                {
                    toUserType = model.UserTypeCode.GetValueOrDefault();
                    // If the acting user has no linked employee, GetValueOrDefault makes the
                    // sender 0.
                    fromUser = _unitOfWork.Repository<SecurityUser>().GetAllQueryable().Where(p => p.SecurityUserCode == ApplicationContext.ConnectionManager.ActionBy)
                         .Select(p => p.EmployeeCode).FirstOrDefault().GetValueOrDefault();
                }
                userId = _unitOfWork.EmployeeRepo.GetUserIdByUserType(fromUser, toUserType);

                // A zero id means no user holds the target type for that sender, so the operation
                // stops with a user-facing message before any write.
                if (userId == 0)
                {
                    throw new CustomException(AdminCommRes.MsgNotifiedUserNotExist);
                }

                // ChangeDate is the creation date on add and the modification date on edit.
                // StepNumber is 1 for System routing, matching the track step read above, and 0
                // for User routing, which has no track position.
                transactionHistory = new EmpTransactionHistoryDto()
                {
                    EmpTransactionStatusCode = model.EmpTransactionStatusCode,
                    FromUserCode = ApplicationContext.ConnectionManager.ActionBy,
                    ChangeDate = isAdd ? model.CreationDate : model.ModificationDate.GetValueOrDefault(),
                    ChangeDateHijri = isAdd ? model.CreationDateHijri : model.ModificationDateHijri,
                    Comment = model.Comment,
                    ToUserCode = userId,
                    EmpTransactionCode = model.EmpTransactionCode.GetValueOrDefault(),
                    StepNumber = model.RoutingType == (int)EmpTransactionRoutings.System ? 1 : 0
                };
                // Creates the list when the caller sent none, so the new row can still be
                // appended.
                if (model.TransactionHistories == null)
                {
                    model.TransactionHistories = new List<EmpTransactionHistoryDto>();
                }
                model.TransactionHistories.Add(transactionHistory);
            }
            return userId;
        }
        /// <summary>
        /// Single throws when the id matches no transaction, so callers get an exception instead of
        /// null.
        /// </summary>
        public EmpTransactionMinDetailDto GetTransactionMinDetail(int id)
          => _unitOfWork.EmpTransactionRepo.GetAllQueryable()
             .Where(p => p.EmpTransactionCode == id)
            .Select(p => new EmpTransactionMinDetailDto()
            {
                TransactionDate = p.TransactionDate,
                Subject = p.Subject,
                PriorityDegreeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.PriorityDegreeCodeNavigation.Arabic_Name : p.PriorityDegreeCodeNavigation.Name,
                TransactionTypeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionTypeCodeNavigation.Arabic_Name : p.TransactionTypeCodeNavigation.Name,
                EmployeeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.EmployeeCodeNavigation.Arabic_Name : p.EmployeeCodeNavigation.Name,
                EmpTransactionCode = p.EmpTransactionCode,
                TrackCode = p.TrackCode,
                EmployeeCode = p.EmployeeCode,
                RoutingType = p.RoutingType
            }).Single();

        /// <summary>
        /// Fills EmpTransactionFields from the stored transaction, with the date formatted
        /// yyyy-MM-dd, and runs the template body through RazorParse. The DTO passed in is modified
        /// and then returned.
        /// </summary>
        private EmailTemplateDto GetEmailTemplate(int empTransactionCode, EmailTemplateDto emailTemplate)
        {
            var empTransactionTransaction = this.GetTransactionMinDetail(empTransactionCode);
            EmpTransactionFields empTransaction = new EmpTransactionFields();
            empTransaction.TransactionType = empTransactionTransaction.TransactionTypeName;
            empTransaction.EmployeeName = empTransactionTransaction.EmployeeName;
            empTransaction.TransactionDate = empTransactionTransaction.TransactionDate.ToString("yyyy-MM-dd");
            empTransaction.PriorityDegree = empTransactionTransaction.PriorityDegreeName;
            empTransaction.Subject = empTransactionTransaction.Subject;
            emailTemplate.Body = emailTemplate.Body.RazorParse(empTransaction);
            return emailTemplate;

        }
        /// <summary>
        /// Resolves the mailing entries for this user and template type in the current language,
        /// then makes the send call. It returns true only when at least one recipient was found,
        /// otherwise false. The send call's result is not read, so true does not report delivery.
        /// </summary>
        private bool SendMail(int empTransactionCode, string notificationUrl, int userId, EmailTemplateDto emailTemplate)
        {
            List<DAL.TelleTor.Entities.SecurityUser> users = _unitOfWork.CommonRepo.GetUsersByIds(new List<int>() { userId }, ApplicationContext.AppConfiguration.CurrentLanguage);
            List<EmployeeDto> toList = _unitOfWork.CommonRepo.GetToMailingList(users, emailTemplate.EmailTemplateTypeCode);
            if (toList != null && toList.Any())
            {
                // The CC list is empty and attachments are null; the SendMailData flags and the
                // branch connection string are passed through.
                SharedKernel.BLL.ExtensionMethods.SendMailWithEmbeddedImagesAsync(SystemModules.AdminComm, toList, new List<EmployeeDto>(), null,
                    emailTemplate.Subject,
                    emailTemplate.Body, empTransactionCode, ApplicationContext.ConnectionManager.ActionBy, SendMailData.IsSendMail, SendMailData.IsGeneralPassword,
                    ApplicationContext.AppConfiguration.BranchConnectionString,
                    notificationUrl: notificationUrl
                    );
                return true;
            }
            return false;
        }
        #endregion

        #region File
        /// <summary>
        /// Syncs the transaction's folder with the given file list; for example, code 42 gives
        /// folder "0000042" under AdminCommEmpTransactionFolder. A null list deletes the whole
        /// folder. Otherwise each entry carrying Content is written, and an entry without Content
        /// only protects an existing file of that name.
        /// </summary>
        public void SaveEmpTransactionFiles(int? empTransactionCode, List<EmpTransactionFileDto> transactionFiles)
        {
            var folderPath = ApplicationContext.AppConfiguration.AdminCommEmpTransactionFolder;

            string destinationPath = Path.Combine(folderPath, empTransactionCode.GetValueOrDefault().ToString("0000000"));
            LocalStorageManagement _localStorageManagement = new LocalStorageManagement();
            // The null case removes the folder first, so the Directory.Exists check below is false
            // and the loop never reads the null list.
            if (transactionFiles == null)
            {
                DeleteFolderCode(destinationPath);
            }
            if (transactionFiles != null)
            {
                transactionFiles.ToList().ForEach(p =>
                {
                    // Entries without Content refer to files already stored; they are not
                    // rewritten, but listing them keeps them from deletion below.
                    if (p.Content != null)
                    {
                        // FilePath must resolve inside the destination folder, otherwise the call
                        // throws before saving; inside the callers' scopes this aborts the
                        // surrounding transaction.
                        if (!IsInsideFolder(destinationPath, p.FilePath))
                        {
                            throw new ArgumentException("The file name must refer to a location inside the transaction folder.", nameof(transactionFiles));
                        }
                        _localStorageManagement.SaveFile(destinationPath, p.Content, p.FilePath);
                    }
                });
            }
            // Deletes every stored file whose name is not in the list: with a.pdf and b.pdf on
            // disk and only a.pdf listed, b.pdf is removed. Every stored file name is also removed
            // from the acting user's temp folder.
            if (Directory.Exists(destinationPath))
            {
                var files = new DirectoryInfo(destinationPath).GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo file = files[i];
                    if (!transactionFiles.Where(p => p.FilePath == file.Name).Any())
                    {
                        file.Delete();
                    }
                    this.DeleteFileFromTemp(file.Name);
                }
            }


        }
        /// <summary>
        /// Both paths are normalized with GetFullPath, and the base gets exactly one trailing
        /// separator so a sibling such as "0000042x" does not match the prefix "0000042".
        /// "../0000043/a.pdf" resolves outside the folder and fails. The comparison is ordinal, so
        /// it is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string folderPath, string fileName)
        {
            string basePath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folderPath, fileName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        /// <summary>
        /// Deletes the temp copy only if it exists; a missing file is simply skipped.
        /// </summary>
        private void DeleteFileFromTemp(string fileName)
        {
            string path = this.GetTempSourceFileAttachment(fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        /// <summary>
        /// The padded acting-user code is appended directly to TempArchiveFolder, without
        /// Path.Combine, so that setting must end with a separator. For example, user 15 gives
        /// TempArchiveFolder + "0000015", followed by the file name.
        /// </summary>
        protected string GetTempSourceFileAttachment(string fileName)
        {
            string folderName = ApplicationContext.ConnectionManager.ActionBy.ToString("0000000");
            string tempFolderCode = Path.Combine(ApplicationContext.AppConfiguration.TempArchiveFolder + folderName, fileName);
            return tempFolderCode;
        }

        /// <summary>
        /// Deletes recursively; a missing folder is ignored.
        /// </summary>
        private void DeleteFolderCode(string folderPath)
        {
            if (Directory.Exists(folderPath))
                Directory.Delete(folderPath, recursive: true);
        }
        /// <summary>
        /// Referral, InProgress, Update and Close each throw their own CustomException; any other
        /// status may be deleted. The row removal is committed before the folder is deleted, so a
        /// failed commit leaves the files in place.
        /// </summary>
        public void Delete(int id)
        {
            _unitOfWork.LogData = LogData;
            var empTransaction = _unitOfWork.EmpTransactionRepo.GetById(id);
            switch (empTransaction.EmpTransactionStatusCode)
            {
                case (int)EmpTransactionStatuses.Referral:
                    throw new CustomException(AdminCommRes.MsgTransactionAlreadyHasReferral);
                case (int)EmpTransactionStatuses.InProgress:
                case (int)EmpTransactionStatuses.Update:
                    throw new CustomException(AdminCommRes.MsgTransactionAlreadyRunning);
                case (int)EmpTransactionStatuses.Close:
                    throw new CustomException(AdminCommRes.MsgTransactionAlreadyClosed);
            }
            _unitOfWork.EmpTransactionRepo.Remove(empTransaction);
            _unitOfWork.Commit();
            // Uses the same seven-digit folder naming as SaveEmpTransactionFiles.
            DeleteTransactionFiles(id);
        }
        private void DeleteTransactionFiles(int id)
        {
            var path = Path.Combine(ApplicationContext.AppConfiguration.AdminCommEmpTransactionFolder
                    , id.ToString("0000000"));
            if (Directory.Exists(path))
                Directory.Delete(path, recursive: true);
        }
        #endregion

        #region Accept / Update / Close Transactions
        /// <summary>
        /// Projects the full view of one transaction, with its files and localized history;
        /// FirstOrDefault gives null for an unknown id. With isReferral, IsLastStepInTrack on the
        /// returned DTO is filled in.
        /// </summary>
        public EmpTransactionDetailDto GetTransactionDetail(int id, bool isReferral = false)
        {
            EmpTransactionDetailDto empTransaction = _unitOfWork.EmpTransactionRepo.GetAllQueryable()
                   .Include(p => p.TransactionFiles)
                   .Include(p => p.TransactionHistories)
                   .Include(p => p.CreatedByNavigation)
                   .Include(p => p.ModifiedByNavigation)
                   .Include(p => p.TransactionHistories)
                   .Where(p => p.EmpTransactionCode == id)
                   .Select(p => new EmpTransactionDetailDto()
                   {
                       EmpTransactionCode = p.EmpTransactionCode,
                       TransactionDate = p.TransactionDate,
                       TransactionDateHijri = p.TransactionDateHijri,
                       EmployeeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.EmployeeCodeNavigation.Arabic_Name : p.EmployeeCodeNavigation.Name,
                       TransactionTypeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionTypeCodeNavigation.Arabic_Name : p.TransactionTypeCodeNavigation.Name,
                       PriorityDegreeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.PriorityDegreeCodeNavigation.Arabic_Name : p.PriorityDegreeCodeNavigation.Name,
                       Subject = p.Subject,
                       Body = p.Body,
                       TransactionFiles = p.TransactionFiles.Select(x => new EmpTransactionFileDto()
                       {
                           EmpTransactionFileCode = x.EmpTransactionFileCode,
                           EmpTransactionCode = x.EmpTransactionCode,
                           FilePath = x.FilePath
                       }).ToList(),
                       EmpTransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.EmpTransactionStatusCodeNavigation.Arabic_Name : p.EmpTransactionStatusCodeNavigation.Name,
                       CreationDate = p.CreationDate,
                       CreationDateHijri = p.CreationDateHijri,
                       CreatedByName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.CreatedByNavigation.Arabic_Name : p.CreatedByNavigation.Name,
                       ModificationDate = p.ModificationDate,
                       ModificationDateHijri = p.ModificationDateHijri == null ? null : p.ModificationDateHijri,
                       ModifiedByName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.ModifiedByNavigation.Arabic_Name : p.ModifiedByNavigation.Name,
                       TransactionHistories = p.TransactionHistories.Select(x => new EmpTransactionHistoryDto()
                       {
                           EmpTransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.EmpTransactionStatusCodeNavigation.Arabic_Name : x.EmpTransactionStatusCodeNavigation.Name,
                           ChangeDate = x.ChangeDate,
                           FromUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.FromUserCodeNavigation.Arabic_Name : x.FromUserCodeNavigation.Name,
                           ToUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.ToUserCodeNavigation.Arabic_Name : x.ToUserCodeNavigation.Name,
                           Comment = x.Comment,
                           IsRecieved = x.IsRecieved,
                           ReceivingDate = x.ReceivingDate
                       }).ToList(),
                       RoutingType = p.RoutingType,
                       TrackName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TrackCodeNavigation.Arabic_Name : p.TrackCodeNavigation.Name,
                       UserTypeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.UserTypeCodeNavigation.Arabic_Name : p.UserTypeCodeNavigation.Name,
                       TrackCode = p.TrackCode,
                       UserTypeCode = p.UserTypeCode
                   })
                   .FirstOrDefault();

            // The return value is discarded; the result reaches the caller through the DTO
            // property that the call sets.
            if (isReferral)
                this.IsLastStepInTransaction(empTransaction);

            return empTransaction;
        }
        /// <summary>
        /// User-routed transactions never have a last step. For System routing it compares the step
        /// on the newest history row addressed to the acting user with the highest step in the
        /// track, stores the result on the DTO and also returns it. Example: with steps 1, 2 and 3,
        /// a user who received step 3 gets true and one who received step 2 gets false.
        /// </summary>
        public bool IsLastStepInTransaction(EmpTransactionDetailDto empTransaction)
        {
            if (empTransaction.RoutingType == (int)EmpTransactionRoutings.User)
                return false;

            var fromStep = _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
                .Where(p => p.EmpTransactionCode == empTransaction.EmpTransactionCode
                        && p.ToUserCode == ApplicationContext.ConnectionManager.ActionBy)
                 .OrderByDescending(p => p.ChangeDate).Select(p => p.StepNumber).FirstOrDefault();

            var toStep = _unitOfWork.Repository<AcTrackDetail>().GetAllQueryable()
                .Where(p => p.TrackCode == empTransaction.TrackCode).OrderByDescending(p => p.StepNumber).Select(p => p.StepNumber).FirstOrDefault();

            return empTransaction.IsLastStepInTrack = fromStep == toStep;
        }
        /// <summary>
        /// Marks the transaction Close with the caller's date and comment and builds a closing
        /// history row with no recipient. A plain Commit persists both, with no scope, notification
        /// or mail.
        /// </summary>
        public void CloseTransaction(int id, string comment, DateTime date, string dateHijri)
        {
            _unitOfWork.LogData = LogData;
            int userId = ApplicationContext.ConnectionManager.ActionBy;
            var model = _unitOfWork.EmpTransactionRepo.GetById(id);
            model.EmpTransactionStatusCode = (int)EmpTransactionStatuses.Close;
            model.ModifiedBy = userId;
            model.ModificationDate = date;
            model.ModificationDateHijri = dateHijri;
            var history = new AcEmpTransactionHistory()
            {
                EmpTransactionCode = id,
                EmpTransactionStatusCode = (int)EmpTransactionStatuses.Close,
                FromUserCode = userId,
                ChangeDate = date,
                ChangeDateHijri = dateHijri,
                Comment = comment
            };
            // The repository receives the entity and the history row together, so the single
            // Commit below saves both.
            _unitOfWork.EmpTransactionRepo.CloseTransaction(model, history);
            _unitOfWork.Commit();
        }
        /// <summary>
        /// Forwards the transaction to its next holder. GetNextUserTypeForTransaction picks the
        /// target type and step, and the sender employee is chosen as in
        /// ValidationEmpStatusAndAddTransHistory. An Update history row is then added, committed,
        /// notified and mailed.
        /// </summary>
        public void AcceptTransaction(AcceptTransactionDto dto)
        {
            _unitOfWork.LogData = LogData;

            var trackDetail = this.GetNextUserTypeForTransaction(dto, userCode: ApplicationContext.ConnectionManager.ActionBy);
            int fromUser;
            if (dto.RoutingType != (int)EmpTransactionRoutings.System)
            {
                fromUser = _unitOfWork.Repository<SecurityUser>().GetAllQueryable().Where(p => p.SecurityUserCode == ApplicationContext.ConnectionManager.ActionBy)
                         .Select(p => p.EmployeeCode).FirstOrDefault().GetValueOrDefault();
            }
            else
            {
                fromUser = dto.EmployeeCode;
            }
            var fromUserId = fromUser;
            // Throws CustomException before any write when no user holds the next type; otherwise
            // userId is the recipient for both the notification and the mail.
            var empTransactionAcceptHistory = this.GetPreparHistoryToAddAcceptTrans(dto, trackDetail, fromUserId, out var userId);


            List<AuditDataModel> auditData = new List<AuditDataModel>();
            var acceptTmplt = _unitOfWork.CommonRepo.GetEmailTemplate((int)SharedKernel.TelleTor.EmailTemplateCodes.AddEmployeeTransaction);
            var acceptTmpltDto = _mapper.Map<EmailTemplateDto>(acceptTmplt);

            using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required,
              new TransactionOptions()
              {
                  IsolationLevel = IsolationLevel.ReadCommitted,
                  Timeout = TransactionManager.MaximumTimeout
              }, TransactionScopeAsyncFlowOption.Enabled))
            {
                _unitOfWork.Repository<AcEmpTransactionHistory>().Add(empTransactionAcceptHistory);
                auditData.AddRange(_unitOfWork.CommitTransaction());

                // Notification rows are staged after the history commit and persisted by the
                // second commit in this scope.
                this.SendNotificationToUser(dto.EmpTransactionCode, acceptTmpltDto, dto.NotificationUrl, userId);

                auditData.AddRange(_unitOfWork.CommitTransaction());
                transactionScope.Complete();
            }
            _unitOfWork.LogSaveChangesData(auditData);
            // The return value is ignored, so an accept still completes when the recipient has no
            // mailing entry.
            this.SendMail(dto.EmpTransactionCode, dto.NotificationUrl, userId, acceptTmpltDto);
        }
        /// <summary>
        /// Builds the Update history row for an accept. The Hijri date is derived from dto.Date,
        /// and StepNumber comes from the chosen track detail (0 under User routing).
        /// </summary>
        private AcEmpTransactionHistory GetPreparHistoryToAddAcceptTrans(AcceptTransactionDto dto,
            AcTrackDetail trackDetail, int empCode, out int userId)
        {
            userId = _unitOfWork.EmployeeRepo.GetUserIdByUserType(empCode, trackDetail.UserTypeCode);
            if (userId == 0)
            {
                throw new CustomException(AdminCommRes.MsgNotifiedUserNotExist);
            }
            var empTransactionAcceptHistory = new AcEmpTransactionHistory()
            {
                EmpTransactionCode = dto.EmpTransactionCode,
                EmpTransactionStatusCode = (int)EmpTransactionStatuses.Update,
                FromUserCode = ApplicationContext.ConnectionManager.ActionBy,
                ChangeDate = dto.Date,
                ChangeDateHijri = DateUtilities.ConvertDateToHijri(dto.Date),
                Comment = dto.Comment,
                ToUserCode = userId,
                StepNumber = trackDetail.StepNumber
            };
            return empTransactionAcceptHistory;
        }
        /// <summary>
        /// Under User routing it returns a detail built from the DTO's user type, with step 0.
        /// Under System routing it reads the step on the newest history row addressed to userCode
        /// and returns the lowest track step above it. Example: a holder at step 2 of steps 1, 2, 3
        /// gets step 3; at step 3 no step is greater and the result is null.
        /// </summary>
        public AcTrackDetail GetNextUserTypeForTransaction(AcceptTransactionDto empTransaction, int userCode)
        {
            if (empTransaction.RoutingType == (int)EmpTransactionRoutings.User)
                return new AcTrackDetail()
                {
                    UserTypeCode = empTransaction.UserTypeCode.GetValueOrDefault(),
                    StepNumber = 0
                };

            var stepNumber = _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
                .Where(p => p.EmpTransactionCode == empTransaction.EmpTransactionCode
                        && p.ToUserCode == userCode)
                 .OrderByDescending(p => p.ChangeDate).Select(p => p.StepNumber).FirstOrDefault();

            return _unitOfWork.Repository<AcTrackDetail>().GetAllQueryable()
                .Where(p => p.TrackCode == empTransaction.TrackCode && p.StepNumber > stepNumber)
                .Select(p => new AcTrackDetail()
                {
                    UserTypeCode = p.UserTypeCode,
                    StepNumber = p.StepNumber
                }).OrderBy(p => p.StepNumber).FirstOrDefault();
        }

        /// <summary>
        /// Sends the transaction back as InProgress. Under System routing the recipient is whoever
        /// holds the chosen earlier user type for the transaction's employee. Under User routing it
        /// is whoever sent the newest history row addressed to the acting user.
        /// </summary>
        public void UpdateTransaction(AcceptTransactionDto dto)
        {
            _unitOfWork.LogData = LogData;

            int userId;
            int stepNumber = 0;

            // A chosen type above 0 sets the step to the lowest track step that uses that type.
            // The 0 option, which PrepareUpdateTransaction adds for the employee, leaves the step
            // at 0.
            if (dto.RoutingType == (int)EmpTransactionRoutings.System && dto.UserTypeCode.GetValueOrDefault() > 0)
            {
                stepNumber = _unitOfWork.Repository<AcTrackDetail>().GetAllQueryable()
                    .Where(p => p.TrackCode == dto.TrackCode && p.UserTypeCode == dto.UserTypeCode.GetValueOrDefault())
                    .Select(p => new AcTrackDetail()
                    {
                        UserTypeCode = p.UserTypeCode,
                        StepNumber = p.StepNumber
                    })
                    .OrderBy(p => p.StepNumber).FirstOrDefault().StepNumber;
            }

            if (dto.RoutingType == (int)EmpTransactionRoutings.System)
            {
                userId = _unitOfWork.EmployeeRepo.GetUserIdByUserType(dto.EmployeeCode, dto.UserTypeCode.GetValueOrDefault());
                if (userId == 0)
                {
                    throw new CustomException(AdminCommRes.MsgNotifiedUserNotExist);
                }

            }
            else
            {
                // FirstOrDefault gives 0 when the acting user never received this transaction.
                userId = _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
                        .Where(p => p.EmpTransactionCode == dto.EmpTransactionCode
                        && p.ToUserCode == ApplicationContext.ConnectionManager.ActionBy)
                        .OrderByDescending(p => p.ChangeDate).Select(p => p.FromUserCode).FirstOrDefault();
            }

            // The step recorded here is what later position lookups for the recipient read back.
            var transactionHistory = new AcEmpTransactionHistory()
            {
                EmpTransactionCode = dto.EmpTransactionCode,
                EmpTransactionStatusCode = (int)EmpTransactionStatuses.InProgress,
                FromUserCode = ApplicationContext.ConnectionManager.ActionBy,
                ChangeDate = dto.Date,
                ChangeDateHijri = DateUtilities.ConvertDateToHijri(dto.Date),
                Comment = dto.Comment,
                ToUserCode = userId,
                StepNumber = stepNumber
            };

            List<AuditDataModel> auditData = new List<AuditDataModel>();
            // Uses the EditEmployeeTransaction template, whereas AcceptTransaction uses the add
            // template.
            var reqEditTmplt = _unitOfWork.CommonRepo.GetEmailTemplate((int)SharedKernel.TelleTor.EmailTemplateCodes.EditEmployeeTransaction);
            var reqEditTmpltDto = _mapper.Map<EmailTemplateDto>(reqEditTmplt);

            using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required,
              new TransactionOptions()
              {
                  IsolationLevel = IsolationLevel.ReadCommitted,
                  Timeout = TransactionManager.MaximumTimeout
              }, TransactionScopeAsyncFlowOption.Enabled))
            {
                _unitOfWork.EmpTransactionRepo.RequestUpdateTransaction(dto.EmpTransactionCode, transactionHistory);
                auditData.AddRange(_unitOfWork.CommitTransaction());

                this.SendNotificationToUser(dto.EmpTransactionCode, reqEditTmpltDto, dto.NotificationUrl, userId);

                auditData.AddRange(_unitOfWork.CommitTransaction());
                transactionScope.Complete();

            }
            _unitOfWork.LogSaveChangesData(auditData);
            this.SendMail(dto.EmpTransactionCode, dto.NotificationUrl, userId, reqEditTmpltDto);
        }
        /// <summary>
        /// Builds the choices offered when sending a transaction back. Under System routing these
        /// are every track user type before the acting user's step, each labelled with the user who
        /// holds it for this transaction's employee, plus a final entry with code 0 labelled as the
        /// employee. User routing yields an empty list.
        /// </summary>
        public UpdateTransactionCustomDataDto PrepareUpdateTransaction(int id)
        {
            _unitOfWork.LogData = LogData;

            EmpTransactionMinDetailDto empTransaction = this.GetTransactionMinDetail(id);
            List<TrackDetailDto> trackDetailList = new List<TrackDetailDto>();

            if (empTransaction.RoutingType == (int)EmpTransactionRoutings.System)
            {
                bool isEmpty = false;
                // Stops at the first user type with no holder and throws after the loop, so a
                // partial list is never returned.
                foreach (var item in this.GetPreviousUserTypesInTrack(empTransaction, ApplicationContext.ConnectionManager.ActionBy))
                {
                    var userId = _unitOfWork.EmployeeRepo.GetUserIdByUserType(empTransaction.EmployeeCode, item.UserTypeCode);
                    if (userId == 0)
                    {
                        isEmpty = true;
                        break;
                    }
                    var employee = _unitOfWork.EmployeeRepo.GetEmployeeByUserId(userId);
                    trackDetailList.Add(new TrackDetailDto()
                    {
                        UserTypeCode = item.UserTypeCode,
                        UserTypeName = item.UserTypeName + " (" + (ApplicationContext.AppConfiguration.IsArabicLanguage ? employee.Arabic_Name : employee.Name) + ")"
                    });
                }
                if (isEmpty)
                {
                    throw new CustomException(AdminCommRes.MsgNotifiedUserNotExist);
                }
                // The employee entry is resolved from the value GetFirstHistoryOfTransaction
                // returns, passed as the third argument together with user type Employee.
                var firstUserId = _unitOfWork.EmpTransactionRepo.GetFirstHistoryOfTransaction(empTransaction.EmpTransactionCode.GetValueOrDefault());
                var empUserId = _unitOfWork.EmployeeRepo.GetUserIdByUserType(0, (int)UserTypes.Employee, firstUserId);
                var employeeData = _unitOfWork.EmployeeRepo.GetEmployeeByUserId(empUserId);
                trackDetailList.Add(new TrackDetailDto()
                {
                    UserTypeCode = 0,
                    UserTypeName = AdminCommRes.EmployeeLabel + " (" + (ApplicationContext.AppConfiguration.IsArabicLanguage ? employeeData.Arabic_Name : employeeData.Name) + ")"
                });
            }

            return new UpdateTransactionCustomDataDto()
            {
                EmpTransactionDetail = empTransaction,
                TrackDetailList = trackDetailList
            };
        }
        /// <summary>
        /// Returns the track steps below the acting user's current step, which is the step on the
        /// newest history row addressed to them. Example: current step 3 gives the user types on
        /// steps 1 and 2. First throws when the user has no history row for this transaction; User
        /// routing returns an empty list.
        /// </summary>
        public List<TrackDetailDto> GetPreviousUserTypesInTrack(EmpTransactionMinDetailDto empTransaction, int userCode)
        {
            if (empTransaction.RoutingType == (int)EmpTransactionRoutings.User)
                return new List<TrackDetailDto>();

            var currentStep = _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
               .Where(p => p.EmpTransactionCode == empTransaction.EmpTransactionCode
                       && p.ToUserCode == userCode)
                .OrderByDescending(p => p.ChangeDate).Select(p => p.StepNumber).First();
            return _unitOfWork.Repository<AcTrackDetail>().GetAllQueryable()
                .Where(p => p.TrackCode == empTransaction.TrackCode && p.StepNumber < currentStep)
                .Select(p => new TrackDetailDto()
                {
                    UserTypeCode = p.UserTypeCode,
                    UserTypeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.UserTypeCodeNavigation.Arabic_Name : p.UserTypeCodeNavigation.Name,
                }).ToList();
        }

        /// <summary>
        /// Returns the transaction to whoever last sent it to the acting user, with the caller's
        /// status, body and files. The history row reuses the step of the newest row addressed to
        /// that sender, so the transaction goes back to the sender's own step.
        /// </summary>
        public void RequestUpdate(UpdateTransactionDto dto)
        {
            _unitOfWork.LogData = LogData;

            // Both lookups use First, so they throw when no matching history row exists.
            var userId = this.GetLastHistoryOfTransaction(dto.EmpTransactionCode, ApplicationContext.ConnectionManager.ActionBy).FromUserCode;
            var lastHistory = GetLastHistoryOfTransaction(dto.EmpTransactionCode, userId);

            var transactionHistory = new AcEmpTransactionHistory()
            {
                EmpTransactionCode = dto.EmpTransactionCode,
                EmpTransactionStatusCode = dto.EmpTransactionStatusCode,
                FromUserCode = ApplicationContext.ConnectionManager.ActionBy,
                ChangeDate = dto.Date,
                ChangeDateHijri = DateUtilities.ConvertDateToHijri(dto.Date),
                Comment = dto.Comment,
                ToUserCode = userId,
                StepNumber = lastHistory.StepNumber
            };


            List<AuditDataModel> auditData = new List<AuditDataModel>();
            var reqEditTmplt = _unitOfWork.CommonRepo.GetEmailTemplate((int)SharedKernel.TelleTor.EmailTemplateCodes.RequestUpdateEmployeeTransaction);
            var reqEditTmpltDto = _mapper.Map<EmailTemplateDto>(reqEditTmplt);

            using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required,
              new TransactionOptions()
              {
                  IsolationLevel = IsolationLevel.ReadCommitted,
                  Timeout = TransactionManager.MaximumTimeout
              }, TransactionScopeAsyncFlowOption.Enabled))
            {
                // The same file list feeds the repository update and SaveEmpTransactionFiles,
                // where a null list deletes the stored folder.
                var files = _mapper.Map<List<AcEmpTransactionFile>>(dto.TransactionFiles);

                _unitOfWork.EmpTransactionRepo.UpdateTransaction(dto.EmpTransactionCode, dto.Body, transactionHistory, files);
                auditData.AddRange(_unitOfWork.CommitTransaction());

                this.SaveEmpTransactionFiles(dto.EmpTransactionCode, dto.TransactionFiles);
                this.SendNotificationToUser(dto.EmpTransactionCode, reqEditTmpltDto, dto.NotificationUrl, userId);

                auditData.AddRange(_unitOfWork.CommitTransaction());
                transactionScope.Complete();
            }
            _unitOfWork.LogSaveChangesData(auditData);
            this.SendMail(dto.EmpTransactionCode, dto.NotificationUrl, userId, reqEditTmpltDto);
        }
        /// <summary>
        /// Takes the newest row by ChangeDate addressed to userCode and reduces it to its step and
        /// sender; First throws when no such row exists.
        /// </summary>
        public EmpTransactionHistoryDto GetLastHistoryOfTransaction(int empTransactionCode, int userCode)
           => _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
                .Where(p => p.EmpTransactionCode == empTransactionCode
                        && p.ToUserCode == userCode)
                .OrderByDescending(p => p.ChangeDate)
                .Select(p => new EmpTransactionHistoryDto()
                {
                    StepNumber = p.StepNumber,
                    FromUserCode = p.FromUserCode
                })
                .First();

        /// <summary>
        /// Builds a partial history row keyed by the transaction, with the acting user as
        /// recipient, flagged received with Gregorian and Hijri dates. The repository applies it to
        /// the stored history and Commit persists the change.
        /// </summary>
        public void UpdateTransactionHistoryReceiving(int id, DateTime date)
        {
            _unitOfWork.LogData = LogData;
            var transactionHistory = new AcEmpTransactionHistory()
            {
                EmpTransactionCode = id,
                ToUserCode = ApplicationContext.ConnectionManager.ActionBy,
                IsRecieved = true,
                ReceivingDate = date,
                ReceivingDateHijri = DateUtilities.ConvertDateToHijri(date: date)
            };
            _unitOfWork.EmpTransactionRepo.UpdateTransactionHistoryReceiving(transactionHistory);
            _unitOfWork.Commit();
        }
        #endregion

        #region Archive
        /// <summary>
        /// Lists the archive: transactions from earlier UTC years whose status is Close, under the
        /// same user, location and filter rules as the main search but with no status filter. The
        /// language is chosen by comparing CurrentLanguage with Arabic rather than by
        /// IsArabicLanguage.
        /// </summary>
        public PagingResult<EmpTransactionArchievedDto> GetEmpArchievedTransactions(EmpTransactionSearchDto search)
        {
            int year = DateTime.UtcNow.Year;
            var data = _unitOfWork.EmpTransactionRepo.GetAllQueryable()
            .Where(p => p.LocationCode == search.SrchLocationCode)
            .Where(p => p.CreatedBy == search.SrchUserCode || p.TransactionHistories.Select(s => s.ToUserCode).Contains(search.SrchUserCode.Value))
            .Where(p => string.IsNullOrEmpty(search.SrchSubject) || p.Subject.Contains(search.SrchSubject))
            .Where(p => search.SrchTransactionDate == null || p.TransactionDate.Date >= search.SrchTransactionDate)
            .Where(p => search.SrchToTransactionDate == null || p.TransactionDate.Date <= search.SrchToTransactionDate)
            .Where(p => search.SrchPriorityDegreeCode == null || p.PriorityDegreeCode == search.SrchPriorityDegreeCode)
            .Where(p => search.SrchTransactionTypeCode == null || p.TransactionTypeCode == search.SrchTransactionTypeCode)
            .Where(p => search.SrchEmployeeCode == null || p.EmployeeCode == search.SrchEmployeeCode)
            .Where(p => p.TransactionDate.Year != year && p.EmpTransactionStatusCode == (int)EmpTransactionStatuses.Close)
            .Select(p => new EmpTransactionArchievedDto
            {
                EmpTransactionCode = p.EmpTransactionCode,
                TransactionDate = p.TransactionDate,
                Subject = (p.Subject.Length > 30 ? p.Subject.Substring(0, 30) + " ..." : p.Subject),
                PriorityDegreeName = DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == SharedKernel.TelleTor.Language.Arabic ? p.PriorityDegreeCodeNavigation.Arabic_Name : p.PriorityDegreeCodeNavigation.Name,
                EmployeeName = p.EmployeeCodeNavigation.EmployeeCode + " - " + (DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == SharedKernel.TelleTor.Language.Arabic ? p.EmployeeCodeNavigation.Arabic_Name : p.EmployeeCodeNavigation.Name),
                TransactionTypeName = DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == SharedKernel.TelleTor.Language.Arabic ? p.TransactionTypeCodeNavigation.Arabic_Name : p.TransactionTypeCodeNavigation.Name,
                RoutingType = p.RoutingType,
                PriorityDegreeColor = p.PriorityDegreeCodeNavigation.DegreeColor
            })
            .OrderByDescending(p => p.TransactionDate)
            .ToPagingResult(search.PagingRequest);

            return data;
        }
        #endregion
    }
}
