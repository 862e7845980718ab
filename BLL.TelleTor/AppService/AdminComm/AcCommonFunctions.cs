/*
 * Shared queries for the correspondence service layer: the next transaction serial, delegated
 * authorities, a user's own and delegated authorities, action types, marking notifications read,
 * the authorities a transaction is pending on, and a reply's summary. Every method reads through
 * the injected unit of work's repositories. Most build an EF query, project it into DTOs and
 * materialize it with ToList or FirstOrDefault. MarkAsReadNotification is the only method that
 * writes, and it commits before returning.
 */
using AutoMapper;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using Models.TelleTor.AdminComm.BasicData;
using System.Linq;
using System;
using Models.TelleTor.AdminComm;


namespace BLL.TelleTor.AppService.AdminComm
{
    public class AcCommonFunctions
    {
        /// <summary>
        /// Shared by every method here; the one Commit call in this class is in
        /// MarkAsReadNotification.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        public AcCommonFunctions(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        /// <summary>
        /// Location, year and the external flag together define one serial sequence. The method
        /// only reads, so nothing is reserved by calling it.
        /// </summary>
        public int GetNextTransactionSerial(byte locationCode, byte? year, bool isExternal)
        {
            // An empty Max (null) counts as 0, so the first serial for a location, year and direction
            // comes out as 1. With existing serials 4 and 9 the result is
            // 10. A null year matches only rows whose year is also null.
            return _unitOfWork.TransactionRepo.GetAllQueryable().Where(p => p.LocationCode == locationCode && p.IsExternal == isExternal && p.TransactionYear == year)
                .Max(x => x.TransactionSerial).GetValueOrDefault() + 1;

        }
        public int? GetDelegatedAuthority(int authorityCode,DateTime transactionDate)
        {
            // Takes the delegator of the first active (RowStatusCode 1) delegation whose range
            // covers transactionDate. Both ends are inclusive and compared by date only, so a
            // range ending 10 Mar matches a transaction at 17:00 on 10 Mar. Returns null when
            // nothing matches. With overlapping delegations, FirstOrDefault has no ordering, so
            // the row picked is whichever the database returns first.
            return _unitOfWork.Repository<AcAuthorityDelegation>().GetAllQueryable().Where(p=>p.RowStatusCode==1)
                .Where(p => p.AuthorityCode == authorityCode && p.FromDate.Date<=transactionDate.Date && p.ToDate.Date>=transactionDate.Date).FirstOrDefault()?.DelegatorAuthorityCode;
               
        }
        public List<AuthorityDto> GetUserAuthorities(int userCode,byte locationCode)
        {
            // Direct authorities are those assigned to the user, not soft-deleted, active, and at
            // the requested location. IsDelegate keeps its default on these.
            var temp = _unitOfWork.SecurityUserAuthorityRepo.GetAllQueryable()
                .Where(p => p.AuthorityCodeNavigation.IsActive)
                .Where(p => p.SecurityUserCode == userCode)
                .Where(p => p.AuthorityCodeNavigation.LocationCode == locationCode && !p.IsDeleted)
                .Select(s => new AuthorityDto
                {
                    AuthorityCode = s.AuthorityCode,
                    Name = s.AuthorityCodeNavigation.Name,
                    Arabic_Name = s.AuthorityCodeNavigation.Arabic_Name,
                    AuthoritySerial = s.AuthorityCodeNavigation.AuthoritySerial,
                    ExternalAuthoritySerial = s.AuthorityCodeNavigation.ExternalAuthoritySerial
                }).ToList();
            // Materialized as a list so the two Contains checks below become IN filters in the
            // query.
            var authorityCodeLst = temp.Select(p => p.AuthorityCode).ToList();
             var date = DateTime.Now;
            // Adds authorities reached through delegation. An active delegation qualifies when its
            // delegator is one of the user's authorities, its AuthorityCode is not already one of
            // them, and today falls within its range. If two delegations point at the same
            // authority the code appears twice here, but the lookup below still returns that
            // authority once.
            var delegateAuthority = _unitOfWork.Repository<AcAuthorityDelegation>().GetAllQueryable().Where(p => p.RowStatusCode == 1)
                .Where(p => authorityCodeLst.Contains(p.DelegatorAuthorityCode) && !authorityCodeLst.Contains(p.AuthorityCode))
                .Where(p => p.FromDate.Date <= date.Date && p.ToDate >= date.Date)
                .Select(p => p.AuthorityCode).ToList();
            // Skips the second query when no delegation applies.
            if (delegateAuthority.Count > 0) {
                var tmpLst = _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => delegateAuthority.Contains(p.AuthorityCode)).Select(s => new AuthorityDto
                {
                    AuthorityCode = s.AuthorityCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,
                    AuthoritySerial = s.AuthoritySerial,
                    ExternalAuthoritySerial = s.ExternalAuthoritySerial,
                    IsDelegate = true
                }).ToList();
                // Delegated entries follow the direct ones and carry IsDelegate true.
                temp.AddRange(tmpLst);

            }
            return temp;


        }
        public List<ActionTypeDto> GetActionTypes()
        {
            // Returns every action type with no status or location filter.
            return _unitOfWork.Repository<AcActionType>().GetAllQueryable().Select(s => new ActionTypeDto
            {
                ActionTypeCode = s.ActionTypeCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
                NeedReply = s.NeedReply
            }).ToList();

        }
        public void MarkAsReadNotification(int entityCode,int[] notificationType,DateTime readingDate)
        {
            // Finds the notification for the entity among the given types and marks it read for
            // ConnectionManager.ActionBy at readingDate. The commit makes the change permanent
            // within this call.
            var notificationCode = _unitOfWork.NotificationRepo.GetNotificationCodeByEntityCodeAndType(entityCode, notificationType);
            _unitOfWork.NotificationRepo.MarkAsRead(notificationCode, ConnectionManager.ActionBy, readingDate);
            _unitOfWork.Commit();
        }
        public List<AuthorityDto> GetPendingAuthorities(int transactionCode,bool isPendingOnOneAuthority)
        {
                // Codes are collected first and then resolved in one query at the end. Duplicates
                // collapse there, and codes with no matching authority are dropped.
                var authCodes = new List<int>();
            if (isPendingOnOneAuthority)
            {
                // In single-authority mode the result is the last exporting authority from the
                // history, or an empty list when there is none.
                var authCodesTemp= _unitOfWork.TransactionHistoryRepo.GetLastAuthorityExportCodeByTransCode(transactionCode);
                if (authCodesTemp.HasValue)
                    authCodes.Add(authCodesTemp.Value);
            }
            else
            {
                var transactionData = _unitOfWork.TransactionRepo.GetCustomForTransFlow(transactionCode);
                var locationCode=transactionData.LocationCode;

                // Otherwise the transaction status decides. Status 6 yields the transaction's own
                // authority.
                if (transactionData.TransactionStatusCode == 6)
                {
                    authCodes.Add(transactionData.AuthorityCode);
                }
                else if (transactionData.TransactionStatusCode == 2)
                {

                    // Status 2 yields the location's authority of kind 2.
                    var returnAuthCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(locationCode, 2);
                    authCodes.Add(returnAuthCode);

                }
                else if (transactionData.TransactionStatusCode == 3)
                {

                    // Status 3 yields the location's authority of kind 1.
                    var acceptAuthCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(locationCode, 1);
                    authCodes.Add(acceptAuthCode);

                }
                else if (transactionData.TransactionReplies.Any())
                {
                    // Each assigned authority is checked against its newest reply, matched on
                    // either the reply's authority or its export authority. Reply status 2 gives
                    // the location's kind-2 authority, 4 or 7 the export authority, and 1 or 6 the
                    // reply's authority. Other statuses add nothing. Example: authority 15 has a
                    // 09:00 reply with status 1 and an 11:00 reply with status 4 exported by 3;
                    // the 11:00 reply wins, so 3 is added.
                    foreach (var transactionAuthority in transactionData.TransactionAuthorities)
                    {
                        var currentReply = transactionData.TransactionReplies
                          .Where(p => (p.AuthorityCode == transactionAuthority.AuthorityCode || p.ExportAuthorityCode == transactionAuthority.AuthorityCode))
                          .OrderByDescending(p => p.CreationDate).FirstOrDefault();

                        if (currentReply != null)
                        {
                            if (currentReply.ReplyStatusCode == 2)
                            {
                                var returnAuthCode = _unitOfWork.AuthorityRepo.GetAuthorityByLocationAndKind(locationCode, 2);
                                authCodes.Add(returnAuthCode);


                            }
                            else if (currentReply.ReplyStatusCode == 4 || currentReply.ReplyStatusCode == 7)
                            {
                                authCodes.Add(currentReply.ExportAuthorityCode);


                            }
                            else if (currentReply.ReplyStatusCode == 1 || currentReply.ReplyStatusCode == 6)
                            {
                                authCodes.Add(currentReply.AuthorityCode);


                            }
                        }
                        else
                        {

                            // An assigned authority with no reply of its own is still pending.
                            authCodes.Add(transactionAuthority.AuthorityCode);
                        }

                    }
                }
                else {



                    // With no replies at all, every assigned authority is pending.
                    authCodes = transactionData.TransactionAuthorities.Select(p => p.AuthorityCode).ToList();


                }

            }
                // AuthorityKind is included so callers can tell kind-1 and kind-2 authorities from
                // ordinary ones.
                return _unitOfWork.AuthorityRepo.GetAllQueryable().Where(p => authCodes.Contains(p.AuthorityCode)).Select(p => new AuthorityDto
                {
                    AuthoritySerial=p.AuthoritySerial,
                    Name=p.Name,
                    Arabic_Name=p.Arabic_Name,
                    AuthorityCode=p.AuthorityCode,
                    AuthorityKind=p.AuthorityKind
                }).ToList();
            
           

        }
        public TransactionReplyDetailDto GetReplyMinDetail(int id)
        {
            // Returns null when no reply has this code. The two names follow
            // AppConfiguration.IsArabicLanguage as read when the query is built. TransactionEncode
            // joins location, authority serial, year and transaction serial with slashes, so 3,
            // 12, 24 and 57 give "3/12/24/57". Histories and files are projected as nested lists
            // inside the same query.
            return _unitOfWork.TransactionReplyRepo.GetAllQueryable().Where(p => p.TransactionReplyCode == id)
                 .Select(x => new TransactionReplyDetailDto
                 {
                     TransactionReplyCode = x.TransactionReplyCode,
                     AuthorityCode = x.AuthorityCode,
                     AuthorityName = AppConfiguration.IsArabicLanguage ? x.AuthorityCodeNavigation.Arabic_Name : x.AuthorityCodeNavigation.Name,
                     TransactionEncode = x.TransactionCodeNavigation.LocationCode + "/" + x.TransactionCodeNavigation.AuthoritySerial + "/"
                     + x.TransactionCodeNavigation.TransactionYear + "/" + x.TransactionCodeNavigation.TransactionSerial,
                   

                     CreatedByName = AppConfiguration.IsArabicLanguage ? x.CreatedByNavigation.Arabic_Name : x.CreatedByNavigation.Name,
                     TransactionReplyHistories = x.AcTransactionHistories.Select(p => new TransactionHistoryDetailDto { TransactionStatusCode = p.TransactionStatusCode, ChangeDate = p.ChangeDate, Comment = p.Comment }).ToList(),
                     TransactionReplyFiles = x.TransactionReplyFiles.Select(p => new TransactionReplyFileDto
                     {
                         TransactionReplyFileCode = p.TransactionReplyFileCode,
                         TransactionReplyCode = p.TransactionReplyCode,
                         FilePath = p.FilePath
                     }).ToList(),
                     CreationDate = x.CreationDate,
                     ReplyBody = x.ReplyBody,
                     AuthorityContent = x.AuthorityContent,
                     TransactionTemplateCode = x.TransactionTemplateCode,

                 }).FirstOrDefault();
        }

    }
}
