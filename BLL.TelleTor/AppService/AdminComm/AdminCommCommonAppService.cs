/*
 * Serves the admin-communication screens with read queries over the injected unit of work, plus
 * one update that records when a shared transaction is received. Query methods compose LINQ over
 * repositories and project straight into DTOs. Where a single name is returned, it is picked by
 * the application's Arabic-language switch. GetACActionNotifications depends on the fixed template
 * set from GetACActionNotificationType. The four lookup methods at the end build fixed lists from
 * resource strings without touching the data store.
 */
using AutoMapper;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm;
using DAL.TelleTor;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Models.TelleTor.Resource;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore.Query;
using Models.TelleTor;
using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.TelleTor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography.X509Certificates;
namespace BLL.TelleTor.AppService.AdminComm
{
    public class AdminCommCommonAppService : IAdminCommCommonAppService, ILogData
    {
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// LogData and SendMailData satisfy the implemented interfaces, but no method in this class
        /// reads or sets them.
        /// </summary>
        public LogData LogData { get; set; }
        public SendMailData SendMailData { get; set; }


        public AdminCommCommonAppService(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Active transactions (past drafts; this year's, or earlier ones not closed, as the
        /// counters take them) issued by the authorities (InOutType 2, out) or sent to them
        /// (InOutType 1, in), newest first.
        /// </summary>
        public List<TransactionForNotificationDto> GetActiveInOutTransactions(List<int> myAuthoritiesIdz)
        {
            // The year comes from the UTC clock while TransactionDate is compared by its own year,
            // so near New Year the "current year" can differ from local time; a transaction from
            // an earlier year stays listed only while it is not ClosedAndArchived.
            var year = DateTime.UtcNow.Year;
            // An empty authority list matches nothing. A transaction both issued by and sent to
            // the caller's authorities is reported as out (2), because the issuer test in
            // InOutType is checked first.
            return _unitOfWork.TransactionRepo.GetAllQueryable()
                .Where(p => p.TransactionStatusCode != TransactionStatus.Draft)
                .Where(p => p.TransactionDate.Year == year || p.TransactionStatusCode != TransactionStatus.ClosedAndArchived)
                .Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode) || p.TransactionAuthorities.Any(a => myAuthoritiesIdz.Contains(a.AuthorityCode)))
                .OrderByDescending(p => p.TransactionDate)
                .Select(p => new TransactionForNotificationDto
                {
                    TransactionCode = p.TransactionCode,
                    TransactionSerial = p.TransactionSerial,
                    InOutType = (byte)(myAuthoritiesIdz.Contains(p.AuthorityCode) ? 2 : 1),
                    TransactionYear = p.TransactionYear,
                    AuthoritySerial = p.AuthoritySerial,
                    LocationCode = p.LocationCode,
                    TransactionDate = p.TransactionDate,
                    Subject = p.Subject
                }).ToList();
        }

        public List<NotificationDto> GetACActionNotifications(int userCode)
        {
            // The enum codes are cast to int inside the query so they can be compared with
            // NotificationTypeCode.
            var includedEmailTemplateCodes = GetACActionNotificationType();

            // Rows are per-user notification entries that are still pending and belong to open
            // notifications, grouped by type. For example, three pending rows of one type give one
            // DTO with count 3. Its Subject comes from an unordered first row of the group, so it
            // is only representative.
            return
               _unitOfWork.NotificationRepo.GetAllNotificationUsersQueryable()
                .Where(p => p.UserCode == userCode && p.ActionTaken == false)
                .Where(w => includedEmailTemplateCodes.Select(p => (int)p).Contains(w.Notification.NotificationTypeCode))
                .Where(p => !p.Notification.IsClosed)
                .GroupBy(p => p.Notification.NotificationTypeCode)
                .Select(g => new NotificationDto()
                {
                    NotificationTypeCode = g.Key,
                    NotificationsCount = g.Count(),
                    Subject = g.FirstOrDefault().Notification.Subject,
                })
                .OrderBy(x => x.NotificationTypeCode)
                .ToList();
        }
        /// <summary>
        /// Only notifications whose type is among these eleven template codes are counted by
        /// GetACActionNotifications. ShareTransaction, for example, is left out, so a code must be
        /// added here for its type to appear in the counts.
        /// </summary>
        private static List<EmailTemplateCodes> GetACActionNotificationType()
        {
            return new List<EmailTemplateCodes> {
            EmailTemplateCodes.TransactionRefusalApproval ,
            EmailTemplateCodes.TransactionArchivingApproval,
            EmailTemplateCodes.TransactionNewDecision,
            EmailTemplateCodes.TransactionReArchive,
            EmailTemplateCodes.TransactionLetterEdit,
            EmailTemplateCodes.TransactionNewReplies,
            EmailTemplateCodes.TransactionReactive,
            EmailTemplateCodes.TransferTransactionApproval,
            EmailTemplateCodes.TransferTransactionNewDecision,
            EmailTemplateCodes.TransactionDeactivation,
            EmailTemplateCodes.SignApprovalReassignApproval
            };
        }

        public List<AuthorityDelegationDto> GetAuthorityDelegation()
        {
            // The configured value must parse as an integer or Convert.ToInt32 throws. It serves
            // as a day count N that sets a symmetric window around the local current time.
            int AuthorgztionExpirePeriod = Convert.ToInt32(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(Convert.ToString(ConfigParametersKeys.AccNotificationAuthorityAuthorizationExpiry)));
            // With N = 7, delegations whose ToDate lies from 7 days ago up to 7 days ahead are
            // returned. A value of 0 leaves practically no window, and a negative value inverts
            // the bounds so nothing matches.
            var expectToDate = DateTime.Now.AddDays(AuthorgztionExpirePeriod);
            var expectFromDate = DateTime.Now.AddDays(AuthorgztionExpirePeriod * (-1));
            // Both authority names are built as "serial-name". AuthorityName reads
            // AuthorityCodeNavigation and DelegatedAuthorityName reads
            // DelegatorAuthorityCodeNavigation, as mapped here.
            return _unitOfWork.Repository<AcAuthorityDelegation>()
                   .GetAllQueryable().Where(p => p.RowStatusCode == (int)AcRowStatus.Active)
                   .Where(p => p.ToDate >= expectFromDate)
                   .Where(p => p.ToDate <= expectToDate)
                   .Select(p => new AuthorityDelegationDto()
                   {
                       DelegationCode = p.DelegationCode,
                       AuthorityCode = p.AuthorityCode,
                       AuthorityName = p.AuthorityCodeNavigation.AuthoritySerial + "-" + (ApplicationContext.AppConfiguration.IsArabicLanguage ? p.AuthorityCodeNavigation.Arabic_Name : p.AuthorityCodeNavigation.Name),
                       DelegatedAuthorityName = p.DelegatorAuthorityCodeNavigation.AuthoritySerial + "-" + (ApplicationContext.AppConfiguration.IsArabicLanguage ? p.DelegatorAuthorityCodeNavigation.Arabic_Name : p.DelegatorAuthorityCodeNavigation.Name),
                       FromDate = p.FromDate,
                       ToDate = p.ToDate,
                       CreatorName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.CreatedByNavigation.Arabic_Name : p.CreatedByNavigation.Name,
                       CreationDate = p.CreationDate
                   }).ToList();
        }
        public List<SecurityUserDto> GetSecurityUserByLocation(byte locationCode, string filter)
        {
            // This stays an unexecuted query, so it is composed into the user query below as a
            // subquery rather than loaded first.
            var locationUsers = _unitOfWork.Repository<SecurityUserLocation>().GetAllQueryable()
                          .Where(p => p.LocationCode == locationCode).Select(p => p.SecurityUserCode)
                        .AsQueryable();
            return _unitOfWork.SecurityUserRepo.GetAllQueryable()
                .Where(p => locationUsers.Contains(p.SecurityUserCode) && p.IsEditable == true && p.IsActive == true)
                .Where(p => string.IsNullOrEmpty(filter) || ((p.UserName + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower())) || (p.UserName + " - " + p.Name).ToLower().Contains(filter.ToLower()))
                .Select(s => new SecurityUserDto()
                {
                    SecurityUserCode = s.SecurityUserCode,
                    Name = s.UserName + " - " + s.Name,
                    Arabic_Name = s.UserName + " - " + s.Arabic_Name
                }).ToList();
        }
        /// <summary>
        /// All statuses are returned unfiltered and unordered, with both language names, so the
        /// caller chooses which to show.
        /// </summary>
        public List<TransactionStatusDto> GetEmpTransactionStatuses()
        {
            return _unitOfWork.Repository<AcEmpTransactionStatus>()
                .GetAllQueryable()
                .Select(s => new TransactionStatusDto()
                {
                    TransactionStatusCode = s.EmpTransactionStatusCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,
                }).ToList();
        }

        /// <summary>
        /// One entry per level row of the user, named in the current UI language; a user with no
        /// levels gets an empty list.
        /// </summary>
        public List<SecurityUserLevelDto> GetUserTypeLevels(int userCode)
        {
            return _unitOfWork.Repository<AcSecurityUserLevel>()
                .GetAllQueryable().Where(p => p.SecurityUserCode == userCode)
            .Select(p => new SecurityUserLevelDto()
            {
                UserTypeCode = p.UserTypeCode,
                UserTypeName = ApplicationContext.AppConfiguration.IsArabicLanguage ? p.UserTypeCodeNavigation.Arabic_Name : p.UserTypeCodeNavigation.Name
            }).ToList();
        }

        /// <summary>
        /// Receipt is stamped only for ShareTransaction notifications, whose EntityCode is treated
        /// as the transaction code. Every exception is caught and dropped, including an unknown
        /// notification code, so the caller gets no signal of failure.
        /// </summary>
        public void ReceivingTransactionAuthorityImage(int notificationCode, DateTime dateTime, int userCode, List<int> authorityCodes)
        {
            Notification notification;
            try
            {
                notification = _unitOfWork.NotificationRepo.GetNotificationByCode(notificationCode);
                if (notification.NotificationTypeCode == (int)EmailTemplateCodes.ShareTransaction)
                {
                    if (_unitOfWork.TransactionAuthorityImageRepo.GetAllQueryable().Any(p => p.TransactionCode == notification.EntityCode && authorityCodes.Contains(p.AuthorityCode)))
                    {
                        // When several of the caller's authorities have an image row, only one
                        // unordered first match is considered; the others stay unmarked.
                        var transactionAuthorityImage = _unitOfWork.TransactionAuthorityImageRepo.GetAllQueryable().Where(p => p.TransactionCode == notification.EntityCode && authorityCodes.Contains(p.AuthorityCode)).FirstOrDefault();
                        // Both ReceivingDate and ReceivingBy must be empty, so the first receiver
                        // and time are kept and later calls change nothing.
                        if (transactionAuthorityImage.ReceivingDate == null)
                        {
                            if (!transactionAuthorityImage.ReceivingBy.HasValue)
                            {
                                transactionAuthorityImage.ReceivingBy = userCode;
                                transactionAuthorityImage.ReceivingDate = dateTime;
                                _unitOfWork.TransactionAuthorityImageRepo.UpdateTransactionAuthorityImage(transactionAuthorityImage);
                                // The commit saves just this update; when any check fails, nothing
                                // is written.
                                _unitOfWork.Commit();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Codes come from KindValues and names from the resource file, so labels follow the
        /// current UI culture.
        /// </summary>
        public List<LookupDto> GetTransactionKinds()
        {
            return new List<LookupDto>()
            {
                new LookupDto() { LookupCode =  (int)KindValues.Internal, LookupName = AdminCommRes.MsgInternal },
                new LookupDto() { LookupCode =  (int)KindValues.External, LookupName = AdminCommRes.MsgExternal }
            };
        }

        /// <summary>
        /// Code 1 means the duration was exceeded and 0 means it was not, so callers can treat the
        /// value as a flag.
        /// </summary>
        public List<LookupDto> GetExceededDurations()
        {
            return new List<LookupDto>()
            {
                new LookupDto() { LookupCode =  1, LookupName = AdminCommRes.MsgExceededDuration },
                new LookupDto() { LookupCode =  0, LookupName = AdminCommRes.MsgNotExceededDuration }
            };
        }

        /// <summary>
        /// The list holds only the Normal and Confidential degrees, in that order.
        /// </summary>
        public List<LookupDto> GetConfidentialityDegrees()
        {
            return new List<LookupDto>()
            {
                new LookupDto() { LookupCode =  (int)ConfidentialityDegreeValues.Normal, LookupName = AdminCommRes.MsgNormal },
                new LookupDto() { LookupCode =  (int)ConfidentialityDegreeValues.Confidential, LookupName = AdminCommRes.MsgConfidential },
            };
        }

        /// <summary>
        /// Code 1 marks read and 0 unread, matching the flag style of GetExceededDurations.
        /// </summary>
        public List<LookupDto> GetReadingStatuses()
        {
            return new List<LookupDto>()
            {
                new LookupDto() { LookupCode =  1, LookupName = AdminCommRes.MsgReaded },
                new LookupDto() { LookupCode =  0, LookupName = AdminCommRes.MsgNotReaded }
            };
        }
    }
}
