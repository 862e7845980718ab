/*
 * Declares lookups between security users and authorities: queryable link rows, the users of a set
 * of authority codes, and user codes for one or several ids.
 */
using DAL.TelleTor.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ISecurityUserAuthorityRepo<SecurityUserAuthority> : IDisposable
    {
        IQueryable<SecurityUserAuthority> GetAllQueryable();
        List<SecurityUser> GetAuthoritiesUsers(List<int> listAuthorityCodes);
        List<int> GetAuthoritiesUsersCodList(List<int> ids);
        /// <summary>
        /// Returns a single user code for a list of ids, while the neighbouring members return
        /// lists.
        /// </summary>
        int GetAuthoritiesUserCode(List<int> ids);
        List<int> GetAuthoritiesUserCodeList(int id);
    }
}
