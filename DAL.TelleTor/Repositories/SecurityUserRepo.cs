/*
 * Reads security users through the context that is also handed to the generic read base class. It
 * returns slim objects carrying only the code and the two names, or just a user code looked up by
 * employee code. Dispose releases that shared context.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace DAL.TelleTor.Repositories
{
    public class SecurityUserRepo : GenericReadRepository<SecurityUser>, ISecurityUserRepo
    {
        TelleTorContext _dbContext;
        public SecurityUserRepo(TelleTorContext context) : base(context)
        {
            _dbContext = context;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the explicit path releases the context, and clearing the field makes a repeat call
        /// return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_dbContext == null)
                return;

            _dbContext.Dispose();
            _dbContext = null;
        }

        public SecurityUser GetSecurityUser(int id)
        {
            // Single throws when no user has this code or when more than one does.
            return _dbContext.SecurityUsers
            .Where(p => p.SecurityUserCode == id).Select(p=> new SecurityUser()
            {
                SecurityUserCode=p.SecurityUserCode,
                Arabic_Name=p.Arabic_Name,
                Name=p.Name,
            }).Single();
        }
        public int GetSecurityUserCodeByEmp(int? employeeCode)
        {
            // Returns 0 when no user has this employee code. When several share it, whichever row
            // the query returns first wins.
            return _dbContext.SecurityUsers
            .Where(p => p.EmployeeCode == employeeCode).Select(p => p.SecurityUserCode).FirstOrDefault();
        }

        /// <summary>
        /// Like GetSecurityUser for several codes at once: code and the two names only; unknown
        /// codes are skipped.
        /// </summary>
        public List<SecurityUser> GetSecurityUserByIdz(List<int> listUserId)
        {
            // Runs as one query over the given codes, so an empty list gives an empty result and
            // repeated codes do not repeat rows.
            return _dbContext.SecurityUsers
            .Where(p => listUserId.Contains(p.SecurityUserCode)).Select(p => new SecurityUser()
            {
                SecurityUserCode = p.SecurityUserCode,
                Arabic_Name = p.Arabic_Name,
                Name = p.Name,
            }).ToList();
        }
    }
}
