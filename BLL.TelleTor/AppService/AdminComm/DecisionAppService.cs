/*
 * Stores and reads administrative decisions, along with the authorities and locations they are
 * addressed to and their attached files, through a shared unit of work. Reads project entities
 * straight into DTOs and pick Arabic or default names from the current language. Save validates
 * the decision, then writes it and its notifications in one transaction scope with two commits. It
 * then syncs the decision's file folder on disk. After the scope completes it logs the audit data
 * and mails the users of the chosen authorities. Callers must set LogData and SendMailData before
 * saving or deleting.
 */
using AutoMapper;
using DAL.TelleTor;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using LoggingDB;
using Models.TelleTor.AdminComm;
using Models.TelleTor.Resource;
using SharedKernel.BLL;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Helper;
using SharedKernel.TelleTor;
using DALTATO.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Transactions;
using BLL.TelleTor.Helper;
using DAL.TelleTor.Model;
using DALTATO.ExtensionMethods;
using DALTATO.ExtensionMethods.Paging;
using BLL.TelleTor.IAppService.AdminComm;
using BLL.TelleTor.IAppService;

namespace BLL.TelleTor.AppService.AdminComm
{
    public partial class DecisionAppService : IDecisionAppService, ILogData, ISendMailData
    {
        /// <summary>
        /// Shared by every method; Save and Delete copy LogData onto it so its commits carry audit
        /// context.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Set by the caller. Save and Delete copy it onto the unit of work before their commits.
        /// </summary>
        public LogData LogData { get; set; }
        /// <summary>
        /// Read by SendMail for its IsSendMail and IsGeneralPassword flags, so it must be set
        /// before a non-draft Save.
        /// </summary>
        public SendMailData SendMailData { get; set; }

        public DecisionAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        /// <summary>
        /// Pages the decisions visible to the caller's authorities, after applying the optional
        /// search filters.
        /// </summary>
        public PagingResult<DecisionDto> GetDecisions(DecisionSearch search)
        {
            const SortDirection desc = SortDirection.Descending;
            // With no requested sort, paging defaults to DecisionTypeSerial descending.
            if (search.PagingRequest.Sort == null)
                search.PagingRequest.Sort = new SortObject[] { new SortObject() { ColumnName = "DecisionTypeSerial", SortDirection = desc } };
            // DecisionEncode has no column to sort on, so a request for it is rewritten to
            // DecisionSerial in the same direction.
            if (search.PagingRequest.Sort != null && search.PagingRequest.Sort[0].ColumnName == "DecisionEncode")
                search.PagingRequest.Sort = new SortObject[] { new SortObject() { ColumnName = "DecisionSerial", SortDirection = search.PagingRequest.Sort[0].SortDirection } };

            var myAuthoritiesIdz = search.MyAuthoritiesIdz;
            // Decisions addressed to any of the caller's authorities; left as a query so it
            // becomes a subquery of the main query.
            var decisionsIdz = _unitOfWork.Repository<AC_DecisionAuthority>().GetAllQueryable()
                .Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode)).Select(p => p.DecisionCode).Distinct();
			// A decision is visible if one of the caller's authorities owns it, drafts included.
			// It is also visible if it is addressed to one of them and is not a draft. Each null
			// or empty search field skips its filter. Subjects longer than 30 characters are cut,
			// so a 45-character subject shows its first 30 characters plus " ...".
			return _unitOfWork.Repository<AcDecision>().GetAllQueryable()
							  .Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode) ||
								  (decisionsIdz.Contains(p.DecisionCode) && p.IsDraft == false))
							  .Where(p => search.SrchDecisionSerial == null || p.DecisionSerial == search.SrchDecisionSerial)
							  .Where(p => string.IsNullOrEmpty(search.SrchSubject) || p.Subject.Contains(search.SrchSubject))
							  .Where(p => search.SrchDecisionDate == null || p.DecisionDate >= search.SrchDecisionDate)
							  .Where(p => search.SrchToDecisionDate == null || p.DecisionDate <= search.SrchToDecisionDate)
							  .Where(p => search.SrchDecisionTypeCode == null || p.DecisionTypeCode == search.SrchDecisionTypeCode)
							  .Where(p => p.LocationCode == search.SrchLocationCode
										  || p.DecisionLocations.Select(s => s.LocationCode).Contains(search.SrchLocationCode.Value))
												 .Select(p => new DecisionDto()
												 {
													 DecisionTypeSerial = p.DecisionTypeSerial,
													 DecisionYear = p.DecisionYear,
													 DecisionCode = p.DecisionCode,
													 DecisionSerial = p.DecisionSerial,
													 DecisionDate = p.DecisionDate,
													 AuthorityName = AppConfiguration.CurrentLanguage == Languages.Arabic ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name,
													 DecisionTypeName = AppConfiguration.CurrentLanguage == Languages.Arabic ? p.DecisionTypeCodeNavigation.Arabic_Name : p.DecisionTypeCodeNavigation.Name,
													 Subject = p.Subject.Length > 30 ? p.Subject.Substring(0, 30) + " ..." : p.Subject,
													 CreatedBy = p.CreatedBy,
													 LocationCode = p.LocationCode,
												 })
												 .OrderByDescending(p=>p.DecisionDate).ToPagingResult(search.PagingRequest);
		}

        /// <summary>
        /// Loads the decision through the decision repository and maps the whole entity with
        /// AutoMapper.
        /// </summary>
        public DecisionDto GetById(int id)
        {
            var order = _unitOfWork.DecisionRepo.GetById(id);
            var orderDto = _mapper.Map<DecisionDto>(order);
            return orderDto;
        }

        /// <summary>
        /// Lists every location among the user's locations, not only the linked ones, and flags
        /// those already linked to the decision. With no decision code, DecisionCode in each row
        /// falls back to 0.
        /// </summary>
        public List<DecisionLocationDto> GetDecisionLocations(DecisionCustomSearch search)
        {
            var locations = _unitOfWork.Repository<Location>().GetAllQueryable()
                 .Where(p => search.UserLocations.Contains(p.LocationCode)).ToList();

            var locationRows = _unitOfWork.Repository<Ac_DecisionLocation>().GetAllQueryable()
                .Where(p => search.DecisionCode == p.DecisionCode).Select(s => s.LocationCode).ToList();

            var dtoList = new List<DecisionLocationDto>();
            // IsSelected is checked against the in-memory list of linked codes, so no extra query
            // runs per location.
            foreach (var location in locations)
            {
                dtoList.Add(new DecisionLocationDto()
                {
                    LocationCode = location.LocationCode,
                    LocationName = AppConfiguration.CurrentLanguage == Languages.Arabic ? location.Arabic_Name : location.Name,
                    DecisionCode = search.DecisionCode.GetValueOrDefault(),
                    IsSelected = locationRows.Any(p => p == location.LocationCode),
                });
            }

            return dtoList;
        }


        /// <summary>
        /// Like GetDecisionLocations but for authorities, and it returns an empty list when
        /// UserLocations is null or empty.
        /// </summary>
        public List<DecisionAuthorityDto> GetDecisionAuthorities(DecisionCustomSearch search)
        {
            var dtoList = new List<DecisionAuthorityDto>();
            if (search.UserLocations != null && search.UserLocations.Any() && search.UserLocations.Count > 0)
            {
                var authorities = _unitOfWork.Repository<AC_Authority>().GetAllQueryable()
                    .Where(p => search.UserLocations.Contains(p.LocationCode)).ToList();

                var authorityRows = _unitOfWork.Repository<AC_DecisionAuthority>().GetAllQueryable()
                    .Where(p => search.DecisionCode == p.DecisionCode).Select(s => s.AuthorityCode).ToList();

                foreach (var authority in authorities)
                {
                    dtoList.Add(new DecisionAuthorityDto()
                    {
                        AuthorityCode = authority.AuthorityCode,
                        AuthoritySerial = authority.AuthoritySerial,
                        AuthorityName = AppConfiguration.CurrentLanguage == Languages.Arabic ? authority.Arabic_Name : authority.Name,
                        DecisionCode = search.DecisionCode.GetValueOrDefault(),
                        IsSelected = authorityRows.Any(p => p == authority.AuthorityCode),
                    });
                }
            }

            return dtoList;
        }

        /// <summary>
        /// True when another decision already has the same type, year, serial and location.
        /// Excluding the decision's own code lets an edit keep its current serial.
        /// </summary>
        public bool IsDecisionSerialExist(DecisionSaveDto decisionModel)
        {
            return _unitOfWork.Repository<AcDecision>().GetAllQueryable().Where(p => p.DecisionCode != decisionModel.DecisionCode)
                .Where(p => p.DecisionTypeCode == decisionModel.DecisionTypeCode)
                .Where(p => p.DecisionYear == decisionModel.DecisionYear)
                .Where(p => p.DecisionSerial == decisionModel.DecisionSerial)
                .Where(p => p.LocationCode == decisionModel.LocationCode)
                .Any();
        }

        /// <summary>
        /// Only final decisions need a serial, and it must be unique. A draft has its serial
        /// cleared, so drafts never hold a serial, and GetNextDecisionSerial skips null serials.
        /// </summary>
        private void CheckValidation(DecisionSaveDto model)
        {
            if (model.IsDraft == false)
            {
                if (string.IsNullOrWhiteSpace(model.DecisionSerial))
                    throw new CustomException(AdminCommRes.DecisionSerialRequired);

                if (IsDecisionSerialExist(model))
                    throw new CustomException(AdminCommRes.DecisionSerialAlreadyExist);
            }
            else
                model.DecisionSerial = null;
        }

        /// <summary>
        /// Validates, then saves the decision and its notifications inside one transaction scope.
        /// It syncs files on disk, logs audit data, and for non-drafts mails the authorities'
        /// users. Returns true exactly when the decision is not a draft; whether any recipient was
        /// found is not reflected.
        /// </summary>
        public bool Save(DecisionSaveDto model, bool isAdd)
        {
            // Assigned before any commit so the audit entries returned by CommitTransaction carry
            // the caller's context.
            _unitOfWork.LogData = LogData;

            CheckValidation(model);

            // Mapped after validation, so a draft's cleared serial reaches the entity as null.
            var entityModel = _mapper.Map<AcDecision>(model);
            List<AuditDataModel> auditData = new();
            var isSendEmail = false;
            EmailTemplateDto emailTemplate = new();
            // Both commits run inside this ReadCommitted scope with the maximum timeout. Leaving
            // it by an exception before Complete rolls both back. Async flow is enabled so the
            // ambient transaction follows any awaited calls.
            using (var transaction = new TransactionScope(TransactionScopeOption.Required,
                        new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout },
                        TransactionScopeAsyncFlowOption.Enabled))
            {

                if (isAdd)
                {
                    _unitOfWork.DecisionRepo.Add(entityModel);
                }
                else
                {
                    _unitOfWork.DecisionRepo.Edit(entityModel);
                }

                // Committing before reading entityModel.DecisionCode lets a newly added decision's
                // generated code be used. The template, file folder and notifications below all
                // use it.
                auditData = _unitOfWork.CommitTransaction();

                model.DecisionCode = entityModel.DecisionCode;

                // The template is filled from the stored decision, so it must run after the first
                // commit; GetDecisionMinDetail uses Single and needs the row to exist.
                emailTemplate = GetEmailTemplate(model.DecisionCode.GetValueOrDefault());
                SaveEmpTransactionFiles(model.DecisionCode, model.DecisionFiles);
                // Drafts notify nobody. Otherwise, every user of the chosen authorities gets a
                // notification tied to this decision.
                if (!model.IsDraft)
                {
                    var listAuthoritiesCodes = model.DecisionAuthorities.Select(p => p.AuthorityCode).ToList();

                    SendNotificationToUser(model.DecisionCode.GetValueOrDefault(), emailTemplate, model.NotificationUrl, _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsersCodList(listAuthoritiesCodes));
                }

                // The second commit writes the notification rows, and its audit entries are
                // appended to those of the first.
                auditData.AddRange(_unitOfWork.CommitTransaction());

                transaction.Complete();
            }

            // Logged only after the scope has completed, so the log reflects committed changes.
            _unitOfWork.LogSaveChangesData(auditData);

            var listAuthorityCodes = model.DecisionAuthorities.Select(p => p.AuthorityCode).ToList();
            // Mail goes out after the transaction completes, so it is sent only for a committed,
            // non-draft decision.
            if (!model.IsDraft)
            {
                SendMail(model.DecisionCode.GetValueOrDefault(), model.NotificationUrl, listAuthorityCodes, emailTemplate);
                isSendEmail = true;
            }



            return isSendEmail;
        }
        /// <summary>
        /// Keeps the decision's folder in line with the given file list. A null list deletes the
        /// whole folder. New content is written only under names that resolve inside the folder,
        /// files on disk missing from the list are deleted, and each file's temp copy is removed.
        /// </summary>
        public void SaveEmpTransactionFiles(int? code, List<DecisionFileDto> transactionFiles)
        {
            var path = AppConfiguration.AdminCommDecisionFolder;
            // Folder names are the code padded to seven digits: code 42 gives "0000042", and a
            // null code gives "0000000".
            var codeFormatted = code.GetValueOrDefault().ToString("0000000");
            var destinationPath = Path.Combine(path, codeFormatted);
            var _localStorageManagement = new LocalStorageManagement();
            if (transactionFiles == null)
            {
                DeleteFolderCode(destinationPath);
            }

            if (transactionFiles != null)
            {
                transactionFiles.ToList().ForEach(p =>
                {

                    // Entries without Content are files already stored and are left as they are;
                    // only entries carrying new content are written.
                    if (p.Content != null && IsFileInsideFolder(destinationPath, p.FilePath))
                    {
                        _localStorageManagement.SaveFile(destinationPath, p.Content, p.FilePath);
                    }
                });
            }
            // This runs after saving, so newly written files are also checked against the list and
            // kept.
            if (Directory.Exists(destinationPath))
            {
                var dir = new DirectoryInfo(destinationPath);
                var filesNames = dir.GetFiles();

                for (int i = 0; i < filesNames.Length; i++)
                {
                    var file = filesNames[i];
                    // Files are matched by bare name against FilePath, so FilePath is expected to
                    // hold only the file name.
                    var isExists = transactionFiles.Where(p => p.FilePath == file.Name);
                    if (!isExists.Any())
                    {
                        file.Delete();
                    }
                    // Runs for every file still on disk, kept or deleted, clearing the user's temp
                    // copy of that name.
                    DeleteFileFromTemp(file.Name);

                }
            }
        }
        /// <summary>
        /// Resolves both paths fully and requires the file's path to start with the folder path
        /// plus a separator, using ordinal comparison. With base "/d/0000042/", "../x.pdf" resolves
        /// to "/d/x.pdf" and fails. The added separator also stops "/d/00000421/…" from passing.
        /// Empty names return false.
        /// </summary>
        private static bool IsFileInsideFolder(string folderPath, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            var basePath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        /// <summary>
        /// Removes the current user's temp copy of the named file, if there is one.
        /// </summary>
        private void DeleteFileFromTemp(string fileName)
        {
            var tempSourceFilePath = GetTempSourceFileAttachment(fileName);
            if (File.Exists(tempSourceFilePath))
                File.Delete(tempSourceFilePath);
        }
        /// <summary>
        /// The user folder is the acting user's id padded to seven digits. It is joined to
        /// TempArchiveFolder by plain concatenation, so that setting needs its own trailing
        /// separator.
        /// </summary>
        protected string GetTempSourceFileAttachment(string fileName)
        {
            var dirName = ConnectionManager.ActionBy.ToString("0000000");
            var tempSourceFilePath = Path.Combine(AppConfiguration.TempArchiveFolder + dirName, fileName);
            return tempSourceFilePath;
        }

        /// <summary>
        /// Deletes the folder recursively, with all its files and subfolders.
        /// </summary>
        private void DeleteFolderCode(string folderPath)
        {
            if (Directory.Exists(folderPath))
                Directory.Delete(folderPath, true);
        }


        /// <summary>
        /// Passes the unit of work to the shared helper so the notification rows go into the same
        /// pending changes as the decision.
        /// </summary>
        private void SendNotificationToUser(int decisionCode, EmailTemplateDto emailTemplate, string notificationUrl, List<int> listNotificationUser)
        {
            BLL.TelleTor.Helper.TelleTorHelper.SendNotificationToUser(_unitOfWork, listNotificationUser, decisionCode, emailTemplate, notificationUrl);
        }

        /// <summary>
        /// Loads the decision-signed template and fills its Razor body with the decision's encode,
        /// type name, subject and date. The date is written as "yyyy-MM-dd", for example
        /// "2021-03-05".
        /// </summary>
        private EmailTemplateDto GetEmailTemplate( int decisionCode)
        {
            var emailTemplateCode = SharedKernel.TelleTor.EmailTemplateCodes.AdminCommDecisionSignedCode;

            var decision = GetDecisionMinDetail(decisionCode);
            
            var emailTemplate = _unitOfWork.CommonRepo.GetEmailTemplate((int)emailTemplateCode);

            var emailTemplateDto = _mapper.Map<EmailTemplateDto>(emailTemplate);

            var decisionFields = new DecisionFields();
            decisionFields.DecisionEncode = decision.DecisionEncode;
            decisionFields.DecisionType = decision.DecisionTypeName;
            decisionFields.DecisionDate = decision.DecisionDate.ToString("yyyy-MM-dd");
            decisionFields.Subject = decision.Subject;

            // Only the body is filled; the subject is used as stored.
            emailTemplateDto.Body = emailTemplateDto.Body.RazorParse(decisionFields);

            return emailTemplateDto;
        }

        /// <summary>
        /// Resolves the authorities' users, narrows them to the mailing list for the template's
        /// type, and sends one mail with the decision code as the entity. Returns false with
        /// nothing sent when the list is null or empty.
        /// </summary>
        private bool SendMail(int entityCode, string notificationUrl, List<int> listAuthorityCodes, EmailTemplateDto emailTemplate)
        {
            var receiverUsers = _unitOfWork.SecurityUserAuthorityRepo.GetAuthoritiesUsers(listAuthorityCodes);

            var toMailList = _unitOfWork.CommonRepo.GetToMailingList(receiverUsers, emailTemplate.EmailTemplateTypeCode);

            if (toMailList != null && toMailList.Any())
            {
                toMailList.SendMailWithEmbeddedImagesAsync(SystemModules.AdminComm, new List<EmployeeDto>(), null,
                    emailTemplate.Subject, emailTemplate.Body, entityCode,
                    ConnectionManager.ActionBy, SendMailData.IsSendMail, SendMailData.IsGeneralPassword, AppConfiguration.BranchConnectionString, notificationUrl);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws through Single when no decision has the id.
        /// </summary>
        public DecisionDto GetDecisionMinDetail(int id)
        {
            return _unitOfWork.DecisionRepo.GetAllQueryable()
                .Where(p => p.DecisionCode == id)
                .Select(p => new DecisionDto
                {
                    DecisionCode = p.DecisionCode,
                    DecisionSerial = p.DecisionSerial,
                    DecisionDate = p.DecisionDate,
                    LocationCode = p.LocationCode,
                    DecisionTypeSerial = p.DecisionTypeSerial,
                    DecisionYear = p.DecisionYear,
                    Subject = p.Subject,
                    DecisionTypeName = AppConfiguration.IsArabicLanguage ? p.DecisionTypeCodeNavigation.Arabic_Name : p.DecisionTypeCodeNavigation.Name
                }).Single();
        }
        /// <summary>
        /// Adds a decision with no validation, files, notifications or audit context, and returns
        /// the code it holds after the commit.
        /// </summary>
        public int Add(DecisionDto model)
        {
            var entityModel = _mapper.Map<DecisionDto, AcDecision>(model);

            _unitOfWork.Repository<AcDecision>().Add(entityModel);
            _unitOfWork.Commit();
            return entityModel.DecisionCode;
        }

        /// <summary>
        /// The log context is set first so the removal is recorded against the caller.
        /// </summary>
        public void Delete(int id)
        {
            _unitOfWork.LogData = LogData;
            _unitOfWork.DecisionRepo.Remove(id);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Proposes the next serial as the highest stored serial plus one, padded to three digits. For
        /// example, "007" gives "008". When none exists, Convert.ToInt16 of null is 0, so the
        /// result is "001". Serials must be numeric text within Int16 range, or the conversion
        /// throws.
        /// </summary>
        public string GetNextDecisionSerial(int decisionTypeCode, Byte decisionYear, int locationCode)
        {
            // Ordering by length, then text, makes the numeric maximum come last: "9" sorts before
            // "10", whereas plain text ordering would put "10" first.
            var lastSerial = _unitOfWork.Repository<AcDecision>().GetAllQueryable()
                .Where(x => x.DecisionTypeCode == decisionTypeCode)
                .Where(x => x.DecisionYear == decisionYear)
                .Where(x => x.LocationCode == locationCode)
                .Where(x => x.DecisionSerial != null)
                .OrderBy(x => x.DecisionSerial.Length).ThenBy(x => x.DecisionSerial)
                .Select(p => p.DecisionSerial).ToList().LastOrDefault();

            var canConvert = Convert.ToInt16((lastSerial)) + 1;
            return canConvert.ToString("000");
        }


        /// <summary>
        /// Reads the detail first, so an unknown id throws before any notification is touched. It
        /// then marks the caller's notification for this decision as read at the given date and
        /// commits.
        /// </summary>
        public DecisionDto GetDecisionDetailAndMarkAsRead(int id, DateTime date)
        {
            var decision = GetDecisionDetail(id);
            var entityCode = id;
            var entityTypeCodes = new int[] { (int)SystemEntityCodes.Adm_Decisions };
            var notificationCode = _unitOfWork.NotificationRepo.GetNotificationCodeByEntityCodeAndType(entityCode, entityTypeCodes);
            _unitOfWork.NotificationRepo.MarkAsRead(notificationCode, ConnectionManager.ActionBy, date);
            _unitOfWork.Commit();
            return decision;
        }
        /// <summary>
        /// Builds the full detail in one projection, including the authorities, files, locations
        /// and the creator's and modifier's names. Single throws when the id does not exist.
        /// </summary>
        public DecisionDto GetDecisionDetail(int id)
        {
            return _unitOfWork.Repository<AcDecision>().GetAllQueryable()
                .Where(p => p.DecisionCode == id)
                .Select(x => new DecisionDto
                {
                    DecisionCode = x.DecisionCode,
                    DecisionSerial = x.DecisionSerial,
                    DecisionYear = x.DecisionYear,
                    DecisionTypeCode = x.DecisionTypeCode,
                    DecisionTypeSerial = x.DecisionTypeSerial,
                    DecisionDate = x.DecisionDate,
                    DecisionDateHijri = x.DecisionDateHijri,
                    Body = x.Body,
                    Subject = x.Subject,
                    CreatedBy = x.CreatedBy,
                    CreationDate = x.CreationDate,
                    CreationDateHijri = x.CreationDateHijri,
                    DecisionAuthorities = x.DecisionAuthorities.Select(d => new DecisionAuthorityDto()
                    {
                        AuthorityCode = d.AuthorityCode,
                        DecisionAuthorityCode = d.DecisionAuthorityCode,
                        AuthorityName = AppConfiguration.CurrentLanguage == Languages.Arabic ? d.AC_Authority.Arabic_Name : d.AC_Authority.Name,
                    }).ToList(),
                    DecisionFiles = x.DecisionFiles.Select(p => new DecisionFileDto
                    {
                        DecisionCode = p.DecisionCode,
                        FilePath = p.FilePath
                    }).ToList(),
                    DecisionTypeName = AppConfiguration.CurrentLanguage == Languages.Arabic ? x.DecisionTypeCodeNavigation.Arabic_Name : x.DecisionTypeCodeNavigation.Name,
                    ModifiedBy = x.ModifiedBy,
                    ModificationDate = x.ModificationDate,
                    ModificationDateHijri = x.ModificationDateHijri,
                    CreatedByName = AppConfiguration.CurrentLanguage == Languages.Arabic ? x.CreatedByNavigation.Arabic_Name : x.CreatedByNavigation.Name,
                    ModifiedByName = AppConfiguration.CurrentLanguage == Languages.Arabic ? x.ModifiedByNavigation.Arabic_Name : x.ModifiedByNavigation.Name,
                    LocationCode = x.LocationCode,
                    DecisionLocations = x.DecisionLocations.Select(s => new DecisionLocationDto()
                    {
                        DecisionCode = s.DecisionCode,
                        LocationCode = s.LocationCode,
                        LocationName = AppConfiguration.CurrentLanguage == Languages.Arabic ? s.LocationCodeNavigation.Arabic_Name : s.LocationCodeNavigation.Name
                    }).ToList()
                }).Single();
        }
    }
}
