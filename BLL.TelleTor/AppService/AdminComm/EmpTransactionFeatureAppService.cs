/*
 * Turns an employee transaction into a referred admin-communication transaction that is either
 * exported to one authority or delivered to several. GetPrepareEmpTransactionReferral fills the
 * referral form. SaveEmpTransactionReferral maps the submitted model and, inside one
 * TransactionScope, saves the transaction and its files, marks the employee transaction as
 * transactioned and writes user notifications. After the scope it logs the collected audit records
 * and sends mail. Callers must set LogData and SendMailData before saving, because the save hands
 * LogData to the unit of work and SendMail reads flags from SendMailData.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using BLL.TelleTor.Helper;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;
using DAL.TelleTor.UnitOfWork;
using LoggingDB;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.BLL;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Helper;
using SharedKernel.TelleTor;
using DALTATO.Exceptions;
using DALTATO.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Transactions;

namespace BLL.TelleTor.AppService.AdminComm
{
    public class EmpTransactionFeatureAppService : AcCommonFunctions, IEmpTransactionFeatureAppService, ILogData, ISendMailData
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;

        /// <summary>
        /// Copied into the unit of work at the start of SaveEmpTransactionReferral, before any
        /// commit runs.
        /// </summary>
        public LogData LogData { get; set; }
        /// <summary>
        /// Read only in SendMail, for the IsSendMail and IsGeneralPassword flags, and only when at
        /// least one mail recipient was found.
        /// </summary>
        public SendMailData SendMailData { get; set; }


        public EmpTransactionFeatureAppService(IUnitOfWork unitOfWork, IMapper mapper) : base(unitOfWork, mapper)
        {
            this._unitOfWork = unitOfWork;
            this._mapper = mapper;
        }


        /// <summary>
        /// Builds the referral form from the stored employee transaction, plus the next serial for
        /// the location and year, and the lists the form offers.
        /// </summary>
        public PrepareEmpTransactionReferralDto GetPrepareEmpTransactionReferral(int id, byte locationCode, DateTime dateTime)
        {
            // Two-digit year used for the serial, so 2024 gives 24; the value is always 0–99 and
            // fits a byte.
            byte year = (byte)(dateTime.Year % 100);
            PrepareEmpTransactionReferralDto model = new PrepareEmpTransactionReferralDto();

            AcEmpTransaction _AcEmpTransaction = _unitOfWork.EmpTransactionRepo.GetById(id);
            model.EmpTransactionBody = _AcEmpTransaction.Body;
            model.EmpTransactionSubject = _AcEmpTransaction.Subject;
            model.PriorityDegreeCode = _AcEmpTransaction.PriorityDegreeCode;
            model.EmpTransactionCode = _AcEmpTransaction.EmpTransactionCode;
            model.TransactionSerial = GetNextTransactionSerial(locationCode, year, false);
            model.ActionTypesList = GetActionTypes();

            // The current user's code is passed as the authority code when loading that user's
            // authorities.
            int authorityCode = ApplicationContext.ConnectionManager.ActionBy;

            model.UserAuthoritiesList = GetUserAuthorities(authorityCode, locationCode);
            model.LocationAuthoritiesList = GetAuthoritiesByLocation(locationCode);

            // The count is evaluated in the query, so the attachment rows themselves are not
            // loaded.
            model.OldAttachmentCount = _unitOfWork.Repository<AcEmpTransactionFile>().GetAllQueryable().Where(p => p.EmpTransactionCode == id).Count();

            return model;
        }

        public List<EmpTransactionFileDto> GetEmpTransactionAttachments(int empTransactionCode)
        {
            // Returns only code and path for each attachment; no file content is read.
            return _unitOfWork.Repository<AcEmpTransactionFile>().GetAllQueryable().Where(p => p.EmpTransactionCode == empTransactionCode).Select(x => new EmpTransactionFileDto()
            {
                EmpTransactionFileCode = x.EmpTransactionFileCode,
                EmpTransactionCode = x.EmpTransactionCode,
                FilePath = x.FilePath,
            }).ToList();
        }

        /// <summary>
        /// A null isVisible returns every comment of the transaction, while true or false returns
        /// only rows with that visibility; user and status names follow the configured language.
        /// </summary>
        public List<EmpTransactionHistoryDto> GetEmpTransactionComments(int id, bool? isVisible)
        {
            return _unitOfWork.Repository<AcEmpTransactionHistory>().GetAllQueryable()
                .Where(p => p.EmpTransactionCode == id)
                .Where(p => !isVisible.HasValue || p.IsVisible == isVisible)?
                .Select(x => new EmpTransactionHistoryDto()
                {
                    EmpTransactionHistoryCode = x.EmpTransactionHistoryCode,
                    ChangeDate = x.ChangeDate,
                    Comment = x.Comment,
                    FromUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.FromUserCodeNavigation.Arabic_Name : x.FromUserCodeNavigation.Name,
                    ToUserName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.ToUserCodeNavigation.Arabic_Name : x.ToUserCodeNavigation.Name,
                    EmpTransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? x.EmpTransactionStatusCodeNavigation.Arabic_Name : x.EmpTransactionStatusCodeNavigation.Name,
                }).ToList();
        }


        public List<AuthorityDto> GetAuthoritiesByLocation(byte locationCode)
        {
            // Only active authorities of the location are returned, and each display name is
            // prefixed with its serial, so serial 12 and name "Finance" become "12-Finance".
            return _unitOfWork.Repository<AC_Authority>().GetAllQueryable().Where(p => p.LocationCode == locationCode && p.IsActive == true).Select(s => new AuthorityDto()
            {
                AuthorityCode = s.AuthorityCode,
                AuthoritySerial = s.AuthoritySerial,
                Name = s.AuthoritySerial + "-" + s.Name,
                Arabic_Name = s.AuthoritySerial + "-" + s.Arabic_Name,
                ExternalAuthoritySerial = s.ExternalAuthoritySerial
            }).ToList();
        }


        public bool SaveEmpTransactionReferral(TransactionSaveDto model, DateTime dateTime)
        {
            // Set before the first commit so the unit of work has the log context for every commit
            // below.
            _unitOfWork.LogData = LogData;


            // For Delivered, each target authority is swapped for its delegated deputy on the
            // transaction date; this runs before the histories and notifications are built, so
            // both use the deputy's code.
            if (model.TransactionStatusCode == TransactionStatus.Delivered)
            {
                foreach (var item in model.TransactionAuthorities)
                {
                    var authorityDeputyCode = GetDelegatedAuthority(item.AuthorityCode, model.TransactionDate);
                    if (authorityDeputyCode.HasValue)
                    {
                        item.AuthorityCode = authorityDeputyCode.Value;
                    }
                }
            }


            // Histories are appended before mapping so that they are mapped into the entity and
            // saved with the transaction.
            model.TransactionHistories.AddRange(CreateTransactionHistories(dateTime, model));

            AcTransaction _AcTransaction = _mapper.Map<AcTransaction>(model);

            List<AuditDataModel> auditDataModels = new List<AuditDataModel>();

            List<int> usersCodsList = new List<int>();

            EmailTemplateDto emailTemplateDto;

            // The three CommitTransaction calls below run inside this ReadCommitted scope with the
            // maximum timeout, so an exception before Complete rolls all of them back together.
            using (TransactionScope transactionScope = new(
              TransactionScopeOption.Required,
              new TransactionOptions()
              {
                  IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted,
                  Timeout = TransactionManager.MaximumTimeout
              }, TransactionScopeAsyncFlowOption.Enabled))
            {
                //save data in transaction table
                _unitOfWork.TransactionRepo.Add(_AcTransaction);
                // Each commit returns audit records, which are gathered here and logged only after
                // the scope ends.
                auditDataModels.AddRange(_unitOfWork.CommitTransaction());



                // The transaction code is produced by the commit above, so the file folder and the
                // notification URL can only be built after it.
                model.TransactionCode = _AcTransaction.TransactionCode;


                // Writes and deletes files on disk, which the TransactionScope does not undo if a
                // later step fails.
                SaveTransactionFiles(model.TransactionCode, model.TransactionFiles);


                //save data in AcEmpTransactionHistory
                if (model.LstEmpTransHistoryCode != null)
                    _unitOfWork.EmpTransactionRepo.UpdateVisibleTransactionHistory(model.LstEmpTransHistoryCode);

                // History row recording that the employee transaction was turned into a
                // transaction by the current user.
                EmpTransactionHistoryDto empTransactionHistoryDto = new EmpTransactionHistoryDto();
                
                // A null EmpTransactionCode becomes 0 here and in the status update below.
                empTransactionHistoryDto.EmpTransactionCode = model.EmpTransactionCode.GetValueOrDefault();
                empTransactionHistoryDto.EmpTransactionStatusCode = (int)EmpTransactionStatus.Transactioned;
                empTransactionHistoryDto.FromUserCode = ApplicationContext.ConnectionManager.ActionBy;
                empTransactionHistoryDto.ChangeDate = dateTime;
                empTransactionHistoryDto.ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime);
                empTransactionHistoryDto.Comment = model.Comment;

                AcEmpTransactionHistory _acEmpTransactionHistory = _mapper.Map<AcEmpTransactionHistory>(empTransactionHistoryDto);
                _unitOfWork.EmpTransactionRepo.UpdateEmpTransactionStatus(model.EmpTransactionCode.GetValueOrDefault(), _acEmpTransactionHistory);
                auditDataModels.AddRange(_unitOfWork.CommitTransaction());

                //save system notifications
                model.NotificationUrl = "/AdminComm/TransactionFlow?" +
                   "SrchTransactionCode=" + DALTATO.Encryption.EncryptionManager.EncryptUrl(model.TransactionCode.ToString());

                // Returns the rendered template and, through the out list, the user codes that
                // were notified, and both are reused for mail after the scope.
                emailTemplateDto = SendNotificationToUser(model, model.NotificationUrl, out usersCodsList);
                auditDataModels.AddRange(_unitOfWork.CommitTransaction());
                transactionScope.Complete();


            }


            // Runs only when the scope completed, because an exception inside it skips this line.
            _unitOfWork.LogSaveChangesData(auditDataModels);


            // The result is true only if mail recipients were found; a false result does not mean
            // the save failed, because the data is already committed.
            return SendMail(model.EmpTransactionCode.GetValueOrDefault(), model.NotificationUrl, usersCodsList, emailTemplateDto);


        }

        /// <summary>
        /// Exported gives one history row, aimed at ACAuthorityCode. Delivered gives one row per
        /// target authority, so three authorities give three rows. Any other status gives an empty
        /// list.
        /// </summary>
        private List<TransactionHistoryDto> CreateTransactionHistories(DateTime clientDateTime, TransactionSaveDto model)
        {
            List<TransactionHistoryDto> lstTransactionHistory = new List<TransactionHistoryDto>();
            if (model.TransactionStatusCode == TransactionStatus.Exported)
            {
                TransactionHistoryDto transactionHistoryDto = new TransactionHistoryDto();
                transactionHistoryDto.TransactionStatusCode = model.TransactionStatusCode;
                transactionHistoryDto.ChangedBy = ApplicationContext.ConnectionManager.ActionBy;
                transactionHistoryDto.ChangeDate = clientDateTime;
                transactionHistoryDto.ChangeDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime);
                transactionHistoryDto.Comment = model.Comment;
                transactionHistoryDto.AuthorityReleaseCode = model.AuthorityCode;
                transactionHistoryDto.AuthorityExportCode = model.ACAuthorityCode;

                lstTransactionHistory.Add(transactionHistoryDto);

            }
            else if (model.TransactionStatusCode == TransactionStatus.Delivered)
            {
                foreach (TransactionAuthorityDto authority in model.TransactionAuthorities)
                {
                    TransactionHistoryDto transactionHistoryDto = new TransactionHistoryDto();
                    transactionHistoryDto.TransactionStatusCode = model.TransactionStatusCode;
                    transactionHistoryDto.ChangedBy = ApplicationContext.ConnectionManager.ActionBy;
                    transactionHistoryDto.ChangeDate = clientDateTime;
                    transactionHistoryDto.ChangeDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime);
                    transactionHistoryDto.Comment = model.Comment;
                    transactionHistoryDto.AuthorityReleaseCode = model.AuthorityCode;
                    transactionHistoryDto.AuthorityExportCode = authority.AuthorityCode;

                    lstTransactionHistory.Add(transactionHistoryDto);

                }

            }

            return lstTransactionHistory;
        }

        private EmailTemplateDto SendNotificationToUser(TransactionSaveDto model, string notificationUrl, out List<int> listNotificationUser)
        {
            // Stays 0 for statuses other than Exported and Delivered, and the notification list
            // then stays empty.
            EmailTemplateCodes emailTemplateCode = 0;
            listNotificationUser = new List<int>();
            switch (model.TransactionStatusCode)
            {
                case TransactionStatus.Exported:
                    emailTemplateCode = EmailTemplateCodes.MailToAuthorityToExport;
                    // For Exported, the users of the AC authority are notified.
                    listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsersCodList(new List<int>() { model.ACAuthorityCode });
                    break;


                case TransactionStatus.Delivered:
                    emailTemplateCode = EmailTemplateCodes.MailToAuthorityToDelivert;

                    // Notified users are those linked to any of the target authorities, which may
                    // already be deputies.
                    List<int> lstUsers =
                    [.. model.TransactionAuthorities.Select(p => p.AuthorityCode)];
                    listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsersCodList(lstUsers);
                    break;
            }

            var emailTemplate = _unitOfWork.CommonRepo.GetEmailTemplate((int)emailTemplateCode);
            var mappedEmailTemplate = _mapper.Map<EmailTemplateDto>(emailTemplate);
            // Fills the template body with details read from the saved transaction, so it must run
            // after the commit that produced TransactionCode.
            mappedEmailTemplate = GetEmailTemplate(model.TransactionCode.GetValueOrDefault(), mappedEmailTemplate);
            TelleTorHelper.SendNotificationToUser(_unitOfWork, listNotificationUser, model.TransactionCode.GetValueOrDefault(), mappedEmailTemplate, notificationUrl);
            return mappedEmailTemplate;
        }



        /// <summary>
        /// Reads summary fields of the transaction in the current language and renders them into
        /// the template body with RazorParse; the subject is left as it is.
        /// </summary>
        private EmailTemplateDto GetEmailTemplate(int transactionCode, EmailTemplateDto emailTemplate)
        {
            TransactionMinDetailModel transactionMinDetail = _unitOfWork.TransactionRepo.GetTransactionMinDetail(transactionCode, ApplicationContext.AppConfiguration.IsArabicLanguage);
            TransactionFields transactionFields = new TransactionFields();
            transactionFields.ReleaseAuthority = transactionMinDetail.AuthorityName;
            transactionFields.TransactionDate = transactionMinDetail.TransactionDate.ToString("yyyy-MM-dd");
            transactionFields.PriorityDegree = transactionMinDetail.PriorityDegreeName;
            // The transaction kind is a localized resource string chosen by IsExternal.
            transactionFields.TransactionKind = transactionMinDetail.IsExternal ? AdminCommRes.MsgExternal : AdminCommRes.MsgInternal;
            transactionFields.Subject = transactionMinDetail.Subject;
            transactionFields.Body = transactionMinDetail.Body;
            emailTemplate.Body = emailTemplate.Body.RazorParse(transactionFields);

            return emailTemplate;
        }

        /// <summary>
        /// Sends the rendered template to the notified users who are on the mailing list for the
        /// template's type.
        /// </summary>
        private bool SendMail(int empTransactionCode, string notificationUrl, List<int> usersCodsList, EmailTemplateDto emailTemplate)
        {
            List<SecurityUser> securityUsers = _unitOfWork.CommonRepo.GetUsersByIds(usersCodsList, ApplicationContext.AppConfiguration.CurrentLanguage);
            // Narrows the users to the mailing list of the template type, so notified users may
            // get no mail.
            List<EmployeeDto> receiverUsers = _unitOfWork.CommonRepo.GetToMailingList(securityUsers, emailTemplate.EmailTemplateTypeCode);
            if (receiverUsers != null && receiverUsers.Any())
            {
                // The method returns true as soon as this call is made, so true reports that
                // recipients existed and says nothing about delivery.
                SharedKernel.BLL.ExtensionMethods.SendMailWithEmbeddedImagesAsync(SystemModules.AdminCommunications, receiverUsers, new List<EmployeeDto>(), null, emailTemplate.Subject, emailTemplate.Body, empTransactionCode, ApplicationContext.ConnectionManager.ActionBy, SendMailData.IsSendMail, SendMailData.IsGeneralPassword, ApplicationContext.AppConfiguration.BranchConnectionString, notificationUrl);
                return true;
            }
            return false;
        }

        public void SaveTransactionFiles(int? transactionCode, List<TransactionFileDto> transactionFiles)
        {
            // The folder is named by the transaction code padded to seven digits, so 42 gives
            // "0000042"; a null code gives "0000000".
            string destinationPath = Path.Combine(ApplicationContext.AppConfiguration.AdminCommTransactionFolder, transactionCode.GetValueOrDefault().ToString("0000000"));
            LocalStorageManagement _localStorageManagement = new LocalStorageManagement();

            // A null list means no files, so the whole folder is removed.
            if (transactionFiles == null)
            {
                DeleteFolderCode(destinationPath);
            }

            transactionFiles?.ToList().ForEach(p =>
            {
                // Only entries that carry content are written; entries without content stand for
                // files already in the folder and keep them.
                if (p.Content != null)
                {
                    // Rejects any name that resolves outside the transaction folder, for example
                    // one containing "..", before anything is written.
                    if (!IsInsideFolder(destinationPath, p.FilePath))
                        throw new ArgumentException("Invalid file name.", nameof(transactionFiles));
                    _localStorageManagement.SaveFile(destinationPath, p.Content, p.FilePath);
                }
            });

            // After a null list the folder was deleted above, so this block is skipped and the
            // null list is never read.
            if (Directory.Exists(destinationPath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(destinationPath);
                FileInfo[] filesInDir = directoryInfo.GetFiles();

                foreach (FileInfo file in filesInDir)
                {
                    // Any file on disk whose name is not in the list is deleted, so the folder
                    // ends up holding exactly the listed files.
                    if (!transactionFiles.Where(p => p.FilePath == file.Name).Any())
                        file.Delete();
                    // Runs for every file found in the folder, including deleted ones, to clear
                    // the user's temp copy of that name.
                    DeleteFileFromTemp(file.Name);
                }
            }

        }
        /// <summary>
        /// The trailing separator added to the base path stops a sibling such as "files2" from
        /// matching "files", and the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folderPath, string fileName)
        {
            // An empty name would resolve to the folder itself, so it is refused.
            if (string.IsNullOrEmpty(fileName))
                return false;
            string basePath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folderPath, fileName));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        private void DeleteFileFromTemp(string fileName)
        {
            string path = GetTempSourceFileAttachment(fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        /// <summary>
        /// The temp folder path and the user's seven-digit code are joined without a separator, so
        /// user 315 maps to TempArchiveFolder + "0000315", and the file name is combined under
        /// that.
        /// </summary>
        protected string GetTempSourceFileAttachment(string fileName)
        {
            string empId = ApplicationContext.ConnectionManager.ActionBy.ToString("0000000");
            return Path.Combine(ApplicationContext.AppConfiguration.TempArchiveFolder + empId, fileName);
        }
        /// <summary>
        /// Deletes the folder with everything under it; a missing folder is skipped.
        /// </summary>
        private void DeleteFolderCode(string folderPath)
        {
            if (Directory.Exists(folderPath))
                Directory.Delete(folderPath, true);
        }

    }
}
