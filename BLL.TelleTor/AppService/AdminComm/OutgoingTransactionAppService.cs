/*
 * Manages outgoing administrative-communication transactions: it prepares edit forms, saves a
 * transaction with its history, locations, files and notifications, lists transactions with
 * filters and paging, and deletes a transaction after checking its status. Two flows exist side by
 * side. GetPrepareToSave pairs with Save, and GetPrepareToSaveAC pairs with SaveAC, which adds
 * serial numbering, serial uniqueness checks and delegation of recipients. Both save methods
 * follow the same order: map the DTO to an entity, add or edit it and commit, then use the
 * resulting TransactionCode to save locations and files and queue notifications, and commit again,
 * all inside one TransactionScope. Audit logging and email run only after the scope completes. The
 * same unit of work and mapper instances are passed to the TransactionAppService base, so the base
 * helpers share this class's tracked changes.
 */
using DALTATO.ExtensionMethods.Paging;
using AutoMapper;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Helper;
using SharedKernel.TelleTor;
using DALTATO.Exceptions;
using DALTATO.Encryption;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System.Transactions;

namespace BLL.TelleTor.AppService.AdminComm
{
    /// <summary>
    /// Inherits notification, location, serial and lookup helpers from TransactionAppService and
    /// calls them with the same unit of work it holds itself.
    /// </summary>
    public class OutgoingTransactionAppService : TransactionAppService, IOutgoingTransactionAppService
    {
        /// <summary>
        /// The same instance is given to the base constructor. Each write method sets its LogData
        /// before committing so that the commits return audit records.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;

        public OutgoingTransactionAppService(
            DAL.TelleTor.UnitOfWork.IUnitOfWork unitOfWork,
            AutoMapper.IMapper mapper)
            : base(unitOfWork, mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Builds the form model. With an id it loads the stored transaction and marks its
        /// notifications as read. Without an id it builds a blank transaction stamped with the
        /// given location and time. Both branches then attach the caller's authorities and the
        /// action types.
        /// </summary>
        public TransactionPrepareSaveDto GetPrepareToSave(int? id, byte locationCode, DateTime dateTime)
        {
            TransactionPrepareSaveDto transactionPrepareSaveDto = new TransactionPrepareSaveDto();

            if (id != null)
            {
                transactionPrepareSaveDto.TransactionGetByIdDto = GetById(id ?? 0);
                // Opening an existing transaction clears both the plain send notification and the
                // update-request notification for it, so either kind disappears once it is viewed.
                int[] listNotificationTypesNewID = { (int)NotificationTypes.Send, (int)NotificationTypes.UpdateRequest };
                MarkAsReadNotification(id ?? 0, listNotificationTypesNewID, dateTime);
            }
            else
            {
                // New transactions start with the default priority (see
                // GetDefaultPriorityDegreeCode), normal confidentiality for both body and header,
                // and the same instant for the transaction and creation dates, each also converted
                // to Hijri.
                transactionPrepareSaveDto.TransactionGetByIdDto = new TransactionGetByIdDto
                {
                    PriorityDegreeCode = GetDefaultPriorityDegreeCode(),
                    LocationCode = locationCode,
                    TransactionDate = dateTime,
                    TransactionDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    CreatedBy = ApplicationContext.ConnectionManager.ActionBy,
                    CreationDate = dateTime,
                    CreationDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    BodyConfidentialityDegree = (byte)ConfidentialityDegree.NormalConfidentiality,
                    ConfidentialityDegree = (byte)ConfidentialityDegree.NormalConfidentiality
                };
            }

            // Authorities are looked up for the acting user at the requested location, not at the
            // location of the loaded transaction.
            transactionPrepareSaveDto.UserAuthorities = GetUserAuthorities(ApplicationContext.ConnectionManager.ActionBy, locationCode);
            transactionPrepareSaveDto.ActionTypes = GetActionTypes();

            return transactionPrepareSaveDto;
        }

        /// <summary>
        /// Returns true only when the status is Send. That value reflects the status alone: it
        /// stays true even when SendMail finds no recipients and sends nothing.
        /// </summary>
        public bool Save(TransactionSaveDto model, bool isAdd, DateTime dateTime)
        {
            // Hands the audit context to the unit of work so that every CommitTransaction below
            // returns audit records for this save.
            _unitOfWork.LogData = LogData;

            model.NotificationUrl = "/AdminComm/TransactionFlow";
            // Must run before mapping, because it rewrites Body, may redirect AuthorityExportCode
            // and appends a history entry to the DTO, and the mapped entity is built from that
            // updated DTO.
            GenerateStandardBodyAndAddHistory(model, dateTime);

            AcTransaction acTransaction = _mapper.Map<AcTransaction>(model);

            List<LoggingDB.AuditDataModel> listAuditDataModel = new List<LoggingDB.AuditDataModel>();
            bool isSend = false;

            EmailTemplateDto emailTemplate = new EmailTemplateDto();
            List<SecurityUser> listNotificationUser = new List<SecurityUser>();

            // Every commit below joins this one ambient transaction. Nothing becomes permanent
            // until scope.Complete runs, and an exception before that point rolls all of them
            // back. Async flow is enabled so that awaited work stays inside the scope, and the
            // timeout is set to the maximum so that long saves are not cut off.
            using (TransactionScope scope = new TransactionScope(
                TransactionScopeOption.Required,
                new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted,
                    Timeout = TransactionManager.MaximumTimeout
                },
                TransactionScopeAsyncFlowOption.Enabled))
            {
                if (isAdd)
                {
                    _unitOfWork.TransactionRepo.Add(acTransaction);
                }
                else
                {
                    _unitOfWork.TransactionRepo.Edit(acTransaction);
                }
                // The first commit persists the transaction row so that its TransactionCode can be
                // read from the entity and used by the location, file and notification steps that
                // follow.
                listAuditDataModel = _unitOfWork.CommitTransaction();
          

                model.TransactionCode = acTransaction.TransactionCode;
                // Locations are saved only after the transaction has a code; a zero is passed if
                // the code is still null.
                SaveTransactionLocations(model.TransactionCode ?? 0, model.LocationCode);
                listAuditDataModel.AddRange(_unitOfWork.CommitTransaction());

                // Files go into a folder named after the transaction code, so this step must come
                // after the code is known.
                SaveFiles(model.TransactionCode, model.TransactionFiles);

                // Only a sent transaction notifies anyone. The encrypted code is appended to the
                // link, the template depends on whether this is an update request, and the
                // recipients are the users of the single export authority, with 0 used when no
                // export authority is set.
                if (model.TransactionStatusCode == TransactionStatus.Send)
                {
                    model.NotificationUrl += "?SrchTransactionCode=" + EncryptionManager.EncryptUrl(model.TransactionCode.ToString());
                    EmailTemplateCodes notificationType = model.IsUpdateRequest ? EmailTemplateCodes.TransactionModificationNotification : EmailTemplateCodes.NewTransactionNotification;
                    emailTemplate = GetEmailTemplate(model.TransactionCode ?? 0, notificationType);
                    listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(new List<int>
                    {
                        model.AuthorityExportCode ?? 0
                    });
                    SendNotificationToUser(model.TransactionCode ?? 0, emailTemplate, model.NotificationUrl, listNotificationUser.Select(p => p.SecurityUserCode).ToList());
                }

                // This final commit persists whatever the notification step added to the shared
                // unit of work, before the scope is completed.
                listAuditDataModel.AddRange(_unitOfWork.CommitTransaction());
                scope.Complete();
            }

            // Audit records are written only after the scope has committed, so a rolled-back save
            // leaves no audit entries.
            _unitOfWork.LogSaveChangesData(listAuditDataModel);
            // Runs for every save, sent or not, and marks the caller authority's notification for
            // this transaction as Done. It runs outside the scope, so it is not rolled back
            // together with the save.
            _unitOfWork.NotificationRepo.UpdateNotificationActionTaken(model.TransactionCode ?? 0, model.UserAuthorityCode, (int)NotificationActionTaken.Done);

            // Email goes out only after the data has committed, so a failed save never produces
            // mail.
            if (model.TransactionStatusCode == TransactionStatus.Send)
            {
                SendMail(model.TransactionCode ?? 0, model.NotificationUrl, listNotificationUser, emailTemplate);
                isSend = true;
            }

            return isSend;
        }

        /// <summary>
        /// Fills the body from a template and records a history entry. The authority name used in
        /// the template comes from the first recipient in TransactionAuthorities.
        /// </summary>
        private void GenerateStandardBodyAndAddHistory(TransactionSaveDto model, DateTime dateTime)
        {
            int authorityCode = model.TransactionAuthorities.FirstOrDefault().AuthorityCode;

            DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority authority = _unitOfWork.AuthorityRepo.GetById(authorityCode);

            // When a template is chosen and found, its Razor body replaces any body the user
            // typed. The authority name is taken in Arabic or English depending on the configured
            // language. If the template code does not resolve to a row, the body is left
            // unchanged.
            if (model.TransactionTemplateCode != null)
            {
                AcTransactionTemplate acTransactionTemplate = _unitOfWork.TransactionTemplateRepo.GetById(model.TransactionTemplateCode ?? 0);
                if (acTransactionTemplate != null)
                {
                    model.Body = acTransactionTemplate.Body.RazorParse(new TransactionContentFields
                    {
                        Authority = ApplicationContext.AppConfiguration.IsArabicLanguage ? authority.Arabic_Name : authority.Name,
                        AuthorityContent = model.AuthorityContent
                    });
                }
            }

            // Drafts get neither export redirection nor a history entry; both happen only once the
            // transaction leaves Draft.
            if (model.TransactionStatusCode != TransactionStatus.Draft)
            {
                // Only users outside the main location are redirected. If they address any
                // authority outside their own location, the export goes to the main location's
                // internal authority instead.
                if (!model.IsMainLocation)
                {
                    // Each recipient's location is checked; the first one outside the user's
                    // location redirects.
                    foreach (TransactionAuthorityDto item in model.TransactionAuthorities)
                    {
                        if (_unitOfWork.AuthorityRepo.GetLocationCode(item.AuthorityCode) != model.CurrentUserLocationCode)
                        {
                            // Example: with the user at location 2 and recipients at locations 2
                            // and 5, the second recipient does not match, so the export authority
                            // becomes the Internal authority of MainLocationCode.
                            model.AuthorityExportCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(model.MainLocationCode, AuthorityKind.Internal);
                            break;
                        }
                    }
                }

                // For a new transaction the code is still null here, so the history DTO carries 0
                // until the entity is saved.
                model.TransactionHistories.Add(new TransactionHistoryDto
                {
                    TransactionStatusCode = model.TransactionStatusCode,
                    TransactionCode = model.TransactionCode ?? 0,
                    ChangedBy = ApplicationContext.ConnectionManager.ActionBy,
                    ChangeDate = dateTime,
                    ChangeDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    Comment = model.Comment,
                    AuthorityReleaseCode = model.AuthorityCode,
                    AuthorityExportCode = model.AuthorityExportCode
                });
            }
        }

        /// <summary>
        /// This is the variant with serial numbering: a new transaction gets the authority's
        /// internal or external serial, the two-digit year and the next transaction serial, and its
        /// body is taken from the default AcHrNotify email template.
        /// </summary>
        public TransactionPrepareSaveDto GetPrepareToSaveAC(int? id, byte locationCode, bool isExternal, int authorityCode, DateTime dateTime)
        {
            TransactionPrepareSaveDto transactionPrepareSaveDto = new TransactionPrepareSaveDto();

            // Two-digit year that fits in a byte. For example, 2025 % 100 gives 25.
            byte transactionYear = (byte)(dateTime.Year % 100);

            if (id != null)
            {
                transactionPrepareSaveDto.TransactionGetByIdDto = GetById(id ?? 0);
                // Unlike GetPrepareToSave, only Send notifications are marked as read here.
                MarkAsReadNotification(id ?? 0, new int[] { (int)NotificationTypes.Send }, dateTime);
            }
            else
            {
                // Reads only the two serial columns of the chosen authority. The flag isExternal
                // then decides which one is used.
                AuthorityDto authorityDto = _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => p.AuthorityCode == authorityCode)
                    .Select(p => new AuthorityDto
                    {
                        AuthoritySerial = p.AuthoritySerial,
                        ExternalAuthoritySerial = p.ExternalAuthoritySerial
                    }).FirstOrDefault();

                TransactionGetByIdDto transactionGetByIdDto = new TransactionGetByIdDto
                {
                    PriorityDegreeCode = GetDefaultPriorityDegreeCode(),
                    Body = _unitOfWork.CommonRepo.GetDefaultEmailTemplateBody((int)EmailTemplateCodes.AcHrNotify),
                    AuthorityCode = authorityCode,
                    LocationCode = locationCode,
                    CreatedBy = ApplicationContext.ConnectionManager.ActionBy,
                    CreationDate = dateTime,
                    CreationDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    AuthoritySerial = isExternal ? authorityDto.ExternalAuthoritySerial : authorityDto.AuthoritySerial,
                    TransactionDate = dateTime,
                    TransactionDateHijri = DateUtilities.ConvertDateToHijri(dateTime),
                    TransactionYear = transactionYear,
                    IsExternal = isExternal,
                    BodyConfidentialityDegree = (byte)ConfidentialityDegree.NormalConfidentiality,
                    ConfidentialityDegree = (byte)ConfidentialityDegree.NormalConfidentiality
                };

                transactionPrepareSaveDto.TransactionGetByIdDto = transactionGetByIdDto;
            }

            // A loaded transaction keeps its stored serial. Only when that serial is null is the
            // next one computed, using the location, the year taken from dateTime, and the
            // external flag.
            transactionPrepareSaveDto.TransactionGetByIdDto.TransactionSerial = transactionPrepareSaveDto.TransactionGetByIdDto.TransactionSerial ?? GetNextTransactionSerial(locationCode, transactionYear, isExternal);

            transactionPrepareSaveDto.UserAuthorities = GetUserAuthorities(ApplicationContext.ConnectionManager.ActionBy, locationCode);
            transactionPrepareSaveDto.ActionTypes = GetActionTypes();

            return transactionPrepareSaveDto;
        }

        /// <summary>
        /// Saves the numbered variant. Drafts lose their numbering, closed transactions must have a
        /// unique serial and are routed to delegates, and every non-draft notifies the users of all
        /// recipient authorities.
        /// </summary>
        public bool SaveAC(TransactionSaveDto model, bool isAdd, DateTime dateTime)
        {
            _unitOfWork.LogData = LogData;

            model.NotificationUrl = "/AdminComm/TransactionFlow";

            // New transactions are always stored with normal confidentiality, whatever values the
            // client sent.
            if (isAdd)
            {
                model.BodyConfidentialityDegree = (byte)ConfidentialityDegree.NormalConfidentiality;
                model.ConfidentialityDegree = (byte)ConfidentialityDegree.NormalConfidentiality;
            }

            // Uniqueness is checked only when closing. The transaction's own code is passed
            // together with location, serial, year and external flag, and a clash aborts the save
            // before anything is written.
            if (model.TransactionStatusCode == TransactionStatus.Closed && IsTransactionSerialExist(model.LocationCode, model.TransactionCode, model.TransactionSerial, model.TransactionYear, model.IsExternal))
            {
                throw new CustomException(AdminCommRes.TransactionSerialAlreadyExist);
            }
            else if (model.TransactionStatusCode == TransactionStatus.Draft)
            {
                // A draft keeps no numbering, so its serial, year and authority serial are cleared
                // before mapping.
                model.TransactionSerial = null;
                model.TransactionYear = null;
                model.AuthoritySerial = null;
            }

            // On closing, each recipient with a delegated authority for the transaction date is
            // replaced in place. The later history and notification steps therefore see the
            // delegate's code rather than the original one.
            if (model.TransactionStatusCode == TransactionStatus.Closed)
            {
                foreach (TransactionAuthorityDto item in model.TransactionAuthorities)
                {
                    int? delegatedAuthorityCode = GetDelegatedAuthority(item.AuthorityCode, model.TransactionDate);
                    if (delegatedAuthorityCode != null)
                    {
                        item.AuthorityCode = delegatedAuthorityCode ?? 0;
                    }
                }
            }

            // Mapping happens after all the DTO adjustments above, so the entity carries the
            // cleared or delegated values.
            AcTransaction acTransaction = _mapper.Map<AcTransaction>(model);

            List<LoggingDB.AuditDataModel> listAuditDataModel = new List<LoggingDB.AuditDataModel>();
            bool isSend = false;

            EmailTemplateDto emailTemplate = new EmailTemplateDto();
            List<SecurityUser> listNotificationUser = new List<SecurityUser>();

            using (TransactionScope scope = new TransactionScope(
                TransactionScopeOption.Required,
                new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted,
                    Timeout = TransactionManager.MaximumTimeout
                },
                TransactionScopeAsyncFlowOption.Enabled))
            {
                //Add Transaction History
                if (model.TransactionStatusCode != TransactionStatus.Draft)
                {
                    // Histories are attached to the entity before Add or Edit, so they are saved
                    // by the same first commit. CreateTransactionHistories returns entries only
                    // for Closed, so other non-draft statuses add none here.
                    acTransaction.TransactionHistories.AddRange(CreateTransactionHistories(dateTime, model));
                }

                if (isAdd)
                {
                    _unitOfWork.TransactionRepo.Add(acTransaction);
                }
                else
                {
                    _unitOfWork.TransactionRepo.Edit(acTransaction);
                }
                // The first commit gives the entity its TransactionCode, which the location, file
                // and notification steps below depend on.
                listAuditDataModel = _unitOfWork.CommitTransaction();

                model.TransactionCode = acTransaction.TransactionCode;
                SaveTransactionLocations(model.TransactionCode ?? 0, model.LocationCode);
                listAuditDataModel.AddRange(_unitOfWork.CommitTransaction());

                SaveFiles(model.TransactionCode, model.TransactionFiles);

                // Every non-draft status sends an ActionNotification to the users of all recipient
                // authorities, which at this point include any delegates substituted above.
                if (model.TransactionStatusCode != TransactionStatus.Draft)
                {
                    model.NotificationUrl += "?SrchTransactionCode=" + EncryptionManager.EncryptUrl(model.TransactionCode.ToString());

                    emailTemplate = GetEmailTemplate(model.TransactionCode ?? 0, EmailTemplateCodes.ActionNotification);

                    List<int> listAuthorities = model.TransactionAuthorities.Select(p => p.AuthorityCode).ToList();
                    listNotificationUser = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(listAuthorities);

                    SendNotificationToUser(model.TransactionCode ?? 0, emailTemplate, model.NotificationUrl, listNotificationUser.Select(p => p.SecurityUserCode).ToList());
                }

                // This final commit persists whatever the notification step added before the scope
                // completes. Audit logging and mail follow outside the scope, as in Save.
                listAuditDataModel.AddRange(_unitOfWork.CommitTransaction());
                scope.Complete();
            }

            _unitOfWork.LogSaveChangesData(listAuditDataModel);

            if (model.TransactionStatusCode != TransactionStatus.Draft)
            {
                SendMail(model.TransactionCode ?? 0, model.NotificationUrl, listNotificationUser, emailTemplate);
                isSend = true;
            }

            return isSend;
        }

        /// <summary>
        /// Produces one history row per recipient, and only for a Closed transaction. For example,
        /// three recipients give three rows that share the release authority and comment and differ
        /// only in AuthorityExportCode. Any other status yields an empty list.
        /// </summary>
        private List<AcTransactionHistory> CreateTransactionHistories(DateTime clientDateTime, TransactionSaveDto model)
        {
            List<AcTransactionHistory> acTransactionHistories = new List<AcTransactionHistory>();

            if (model.TransactionStatusCode == TransactionStatus.Closed)
            {
                foreach (TransactionAuthorityDto item in model.TransactionAuthorities)
                {
                    acTransactionHistories.Add(new AcTransactionHistory
                    {
                        TransactionCode = model.TransactionCode ?? 0,
                        TransactionStatusCode = model.TransactionStatusCode,
                        ChangedBy = ApplicationContext.ConnectionManager.ActionBy,
                        ChangeDate = clientDateTime,
                        ChangeDateHijri = DateUtilities.ConvertDateToHijri(clientDateTime),
                        Comment = model.Comment,
                        AuthorityReleaseCode = model.AuthorityCode,
                        AuthorityExportCode = item.AuthorityCode
                    });
                }
            }
            return acTransactionHistories;
        }

        /// <summary>
        /// Files are kept in a folder named by the code padded to seven digits. For example, code
        /// 42 gives the folder "0000042", and a null code gives "0000000". DeleteTransactionFiles
        /// relies on the same naming.
        /// </summary>
        public void SaveFiles(int? code, List<TransactionFileDto> transactionFiles)
        {
            string folderPath = Path.Combine(ApplicationContext.AppConfiguration.AdminCommTransactionFolder, code.GetValueOrDefault().ToString("0000000"));
            List<CommonSaveFileDto> commonSaveFileDtos = transactionFiles.Select(p => new CommonSaveFileDto
            {
                FileCode = p.TransactionFileCode,
                EntityCode = code.GetValueOrDefault(),
                FilePath = p.FilePath,
                Content = p.Content
            }).ToList();

            BLL.TelleTor.Helper.TelleTorHelper.SaveFiles(folderPath, commonSaveFileDtos);
        }

        /// <summary>
        /// Passes the shared unit of work to the helper, so the notifications it creates are saved
        /// by the caller's next commit.
        /// </summary>
        private void SendNotificationToUser(int entityCode, EmailTemplateDto emailTemplate, string notificationUrl, List<int> listNotificationUser)
        {
            BLL.TelleTor.Helper.TelleTorHelper.SendNotificationToUser(_unitOfWork, listNotificationUser, entityCode, emailTemplate, notificationUrl);
        }

        /// <summary>
        /// Loads a summary of the transaction in the configured language and the template for the
        /// given code, then fills the template body with Razor. The date is formatted as
        /// yyyy-MM-dd, and the kind is shown as the external or internal label.
        /// </summary>
        private EmailTemplateDto GetEmailTemplate(int entityCode, EmailTemplateCodes notificationType)
        {
            DAL.TelleTor.Model.TransactionMinDetailModel transaction = _unitOfWork.TransactionRepo.GetTransactionMinDetail(entityCode, ApplicationContext.AppConfiguration.IsArabicLanguage);
            DAL.TelleTor.Model.EmailTemplateModel emailTemplateModel = _unitOfWork.CommonRepo.GetEmailTemplate((int)notificationType);
            EmailTemplateDto emailTemplate = _mapper.Map<EmailTemplateDto>(emailTemplateModel);

            TransactionFields transactionFieldsDto = new TransactionFields
            {
                TransactionEncode = transaction.TransactionEncode,
                ReleaseAuthority = transaction.AuthorityName,
                TransactionDate = transaction.TransactionDate.ToString("yyyy-MM-dd"),
                PriorityDegree = transaction.PriorityDegreeName,
                TransactionKind = transaction.IsExternal ? (AdminCommRes.MsgExternal) : (AdminCommRes.MsgInternal),
                Subject = transaction.Subject,
                Body = transaction.Body
            };

            emailTemplate.Body = emailTemplate.Body.RazorParse(transactionFieldsDto);

            return emailTemplate;
        }

        /// <summary>
        /// Recipients are resolved from the notified users and the template type. With no
        /// recipients nothing is sent and false is returned; otherwise the send is started with an
        /// empty list as its third argument and true is returned.
        /// </summary>
        private bool SendMail(int entityCode, string notificationUrl, List<SecurityUser> listNotificationUser, EmailTemplateDto emailTemplate)
        {
            List<EmployeeDto> to = _unitOfWork.CommonRepo.GetToMailingList(listNotificationUser, emailTemplate.EmailTemplateTypeCode);
            if (to != null && to.Any())
            {
                SharedKernel.BLL.ExtensionMethods.SendMailWithEmbeddedImagesAsync(
                    SystemModules.AdminCommunication,
                    to,
                    new List<EmployeeDto>(),
                    null,
                    emailTemplate.Subject,
                    emailTemplate.Body,
                    entityCode,
                    ApplicationContext.ConnectionManager.ActionBy,
                    SendMailData.IsSendMail,
                    SendMailData.IsGeneralPassword,
                    ApplicationContext.AppConfiguration.BranchConnectionString,
                    notificationUrl);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 3 when a priority degree with code 3 exists. If no such row exists,
        /// SingleOrDefault on an int gives 0.
        /// </summary>
        public int GetDefaultPriorityDegreeCode()
        {
            return _unitOfWork.Repository<AcPriorityDegree>().GetAllQueryable()
                .Where(p => p.PriorityDegreeCode == 3)
                .Select(p => p.PriorityDegreeCode)
                .SingleOrDefault();
        }

        /// <summary>
        /// Deletion goes ahead when validation returns 1, and also whenever ACMode is not
        /// SavingMode, whatever the status. In saving mode the negative codes become messages: -1
        /// (UnderReply) gives AlreadyHasReferral, -2 (Closed) gives AlreadyRunning, and -3
        /// (Completed) gives AlreadyClosed.
        /// </summary>
        public void Delete(int id, int ACMode)
        {
            _unitOfWork.LogData = LogData;
            int deleteTransactionValidation = ValidateDelete(id);

            if (deleteTransactionValidation == 1 || ACMode != (byte)Modes.SavingMode)
            {
                // Files are deleted from disk only after the commit, so a failed commit keeps them.
                _unitOfWork.TransactionRepo.Remove(id);
                _unitOfWork.Commit();
                DeleteTransactionFiles(id);
            }
            else if (deleteTransactionValidation == -1)
            {
                throw new CustomException(AdminCommRes.MsgTransactionAlreadyHasReferral);
            }
            else if (deleteTransactionValidation == -2)
            {
                throw new CustomException(AdminCommRes.MsgTransactionAlreadyRunning);
            }
            else if (deleteTransactionValidation == -3)
            {
                throw new CustomException(AdminCommRes.MsgTransactionAlreadyClosed);
            }
        }

        /// <summary>
        /// Recursively removes the transaction's seven-digit folder if it exists. A transaction
        /// that never had files simply has no folder to remove.
        /// </summary>
        private void DeleteTransactionFiles(int id)
        {
            if (Directory.Exists(Path.Combine(ApplicationContext.AppConfiguration.AdminCommTransactionFolder, id.ToString("0000000"))))
            {
                Directory.Delete(Path.Combine(ApplicationContext.AppConfiguration.AdminCommTransactionFolder, id.ToString("0000000")), true);
            }
        }

        /// <summary>
        /// Transactions issued by the caller's authorities at the location, this year's and the
        /// earlier ones still open, with the search filters; newest first unless a sort is given.
        /// </summary>
        public PagingResult<TransactionGridDto> GetOutgoingTransactions(TransactionSearch search, DateTime dateTime)
        {
            // With no sort requested, the newest transactions come first.
            if (search.PagingRequest.Sort == null)
            {
                search.PagingRequest.Sort = [new SortObject { ColumnName = "TransactionDate", SortDirection = SortDirection.Descending }];
            }
            // The current-year rule uses the server's UTC year, not the dateTime argument.
            var year = DateTime.UtcNow.Year;
            var locationCode = search.LocationCode ?? 0;
            // Used only when SrchIsExternal has a value, because the filter below skips the
            // comparison when it is null.
            var isExternal = Convert.ToBoolean(search.SrchIsExternal);
            // A null authority list becomes an empty one, so the first filter then matches no rows
            // at all.
            var myAuthoritiesIdz = search.MyAuthoritiesIdz ?? new List<int?>();
            // A transaction appears if it belongs to the location or is shared with it through
            // AC_TransactionLocation. ClosedAndArchived transactions appear only when dated in the
            // current year. Subjects longer than 100 characters are cut to 100 and followed by "
            // ...". LocationInTransaction is true only for the owning location.
            return _unitOfWork.TransactionRepo.GetAllQueryable()
                .Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode))
                .Where(p => p.LocationCode == locationCode || p.AC_TransactionLocation.Any(s => s.LocationCode == locationCode))
                .Where(p => p.TransactionDate.Year == year || p.TransactionStatusCode != TransactionStatus.ClosedAndArchived)
                .Where(p => search.SrchTransactionSerial == null || p.TransactionSerial == search.SrchTransactionSerial)
                .Where(p => string.IsNullOrEmpty(search.SrchSubject) || p.Subject.Contains(search.SrchSubject))
                .Where(p => search.SrchTransactionDate == null || p.TransactionDate.Date >= search.SrchTransactionDate)
                .Where(p => search.SrchToTransactionDate == null || p.TransactionDate.Date <= search.SrchToTransactionDate)
                .Where(p => search.SrchPriorityDegreeCode == null || p.PriorityDegreeCode == search.SrchPriorityDegreeCode)
                .Where(p => search.SrchTransactionStatusCode == null || p.TransactionStatusCode == search.SrchTransactionStatusCode)
                .Where(p => search.SrchIsExternal == null || p.IsExternal == isExternal)
                .Where(p => search.SrchExportAuthorityCode == null || p.TransactionAuthorities.Any(a => a.AuthorityCode == search.SrchExportAuthorityCode))
                .Where(p => search.SrchTransactionCategoryCode == null || p.TransactionCategoryCode == search.SrchTransactionCategoryCode)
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
                    TransactionStatusName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.TransactionStatusCodeNavigation.Arabic_Name : p.TransactionStatusCodeNavigation.Name,
                    StatusColor = p.TransactionStatusCodeNavigation.StatusColor,
                    CreatedBy = p.CreatedBy,
                    LocationCode = p.LocationCode,
                    IsExternal = p.IsExternal,
                    PriorityDegree = new PriorityDegreeDto { DegreeColor = p.PriorityDegree.DegreeColor },
                    LocationInTransaction = p.LocationCode == locationCode,
                    IsTransactionHasMultiLocation = p.AC_TransactionLocation.Any(),
                    HaveReplies = p.TransactionReplies.Any()
                })
                .ToPagingResult(search.PagingRequest);
        }

        /// <summary>
        /// Maps the stored status to a code: UnderReply gives -1, Closed gives -2, Completed gives
        /// -3, and anything else gives 1, meaning deletable. An id with no row yields status 0 from
        /// SingleOrDefault, which goes through the same comparisons.
        /// </summary>
        public int ValidateDelete(int id)
        {
            int statusCode = _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => p.TransactionCode == id)
                .Select(p => p.TransactionStatusCode).SingleOrDefault();

            if (statusCode == TransactionStatus.UnderReply)
            {
                return -1;
            }
            else if (statusCode == TransactionStatus.Closed)
            {
                return -2;
            }
            else if (statusCode == TransactionStatus.Completed)
            {
                return -3;
            }

            return 1;
        }
    }
}
