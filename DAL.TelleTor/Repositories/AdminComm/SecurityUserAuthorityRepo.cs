/*
 * Reads which users hold given authorities, using only assignment rows that are not deleted.
 * Except in GetAuthoritiesUserCodeList, the rows must also be in force today and belong to an
 * active user. The list lookup returns codes that GetAuthoritiesUsers turns into user rows, while
 * GetAuthoritiesUserCode returns a single match.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class SecurityUserAuthorityRepo : ISecurityUserAuthorityRepo<SecurityUserAuthority>
    {
        private TelleTorContext _dbContext;
        public SecurityUserAuthorityRepo(TelleTorContext context)
        {
            _dbContext = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_dbContext == null)
                return;

            _dbContext.Dispose();
            _dbContext = null;
        }


        public IQueryable<SecurityUserAuthority> GetAllQueryable()
        {
            return _dbContext.SecurityUserAuthorities.AsQueryable();
        }


        public List<int> GetAuthoritiesUsersCodList(List<int> ids)
        {
            // A row counts when today falls between its start and end dates, and a missing date
            // leaves that side open: a null start with an end of today still matches. A user who
            // holds several of the listed authorities appears once per row.
            return _dbContext.SecurityUserAuthorities.Where(p => !p.IsDeleted).Where(x => ids.Contains(x.AuthorityCode)).
                                  Where(p => (!p.StartDate.HasValue || p.StartDate.Value <= DateTime.Today)
                                       && (!p.EndDate.HasValue || p.EndDate.Value >= DateTime.Today))
                                       .Where(x => x.SecurityUserCodeNavigation.IsActive)
                                       .Select(p => p.SecurityUserCode).ToList();
        }

        /// <summary>
        /// The users that GetAuthoritiesUsersCodList names, each once.
        /// </summary>
        public List<SecurityUser> GetAuthoritiesUsers(List<int> listAuthorityCodes)
        {
            var userCodes = GetAuthoritiesUsersCodList(listAuthorityCodes);
            return _dbContext.SecurityUsers.Where(p => userCodes.Contains(p.SecurityUserCode)).ToList();
        }

        public List<int> GetAuthoritiesUserCodeList(int authorityCode)
        {
            // Only the deleted flag is checked, so expired, future and inactive-user assignments
            // are included.
            return _dbContext.SecurityUserAuthorities.Where(p => p.AuthorityCode == authorityCode && !p.IsDeleted).Select(p => p.SecurityUserCode).ToList();
        }
        public int GetAuthoritiesUserCode(List<int> ids)
        {

            // Uses the same filter as GetAuthoritiesUsersCodList but returns only one code, or 0
            // when none match. With no ordering, which of several matches comes back is not fixed.
            return _dbContext.SecurityUserAuthorities.Where(p => !p.IsDeleted).Where(x => ids.Contains(x.AuthorityCode)).
                Where(p => (!p.StartDate.HasValue || p.StartDate.Value <= DateTime.Today)
                     && (!p.EndDate.HasValue || p.EndDate.Value >= DateTime.Today))
                     .Where(x => x.SecurityUserCodeNavigation.IsActive)
                     .Select(p => p.SecurityUserCode).FirstOrDefault();
        }
    }
}
