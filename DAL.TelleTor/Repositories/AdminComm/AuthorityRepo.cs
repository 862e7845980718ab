/*
 * Reads authority rows from the context's AC_Authority set: single values looked up by authority
 * code, active authorities filtered by location and kind, and the whole set as a list or a
 * deferred query. Every method queries the one context passed to the constructor, and Dispose
 * releases that context, so the repository owns it for its lifetime.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;
using DALTATO.Dapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class AuthorityRepo : IAuthorityRepo<AC_Authority>, IDisposable
    {
        TelleTorContext _dbContext;

        public AuthorityRepo(TelleTorContext context)
        {
            _dbContext = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path releases the context, and clearing the field makes a
        /// second call return early.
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

        public int GetAuthorityByLocationAndKind(Byte locationCode, int authorityKind)
        {
            // Yields the code of the first matching active authority, or 0 when none matches, so 0
            // means no authority here rather than a real code.
            return _dbContext.AC_Authority.Where(p => p.LocationCode == locationCode && p.AuthorityKind == authorityKind && p.IsActive == true).Select(s => s.AuthorityCode).AsEnumerable().DefaultIfEmpty(0).FirstOrDefault();
        }
        public IQueryable<AC_Authority> GetAuthorityByLocation(Byte locationCode)
        {
            return _dbContext.AC_Authority.Where(p => p.LocationCode == locationCode && p.IsActive == true).AsQueryable();
        }

        /// <summary>
        /// Null comes back both for an unknown code and for an authority whose level is null, so
        /// callers cannot tell the two apart.
        /// </summary>
        public byte? GetAuthorityLevel(int authoritycode)
        {
            return _dbContext.AC_Authority.Where(p => p.AuthorityCode == authoritycode).Select(p => p.AuthorityLevel).FirstOrDefault();

        }

        public IQueryable<AC_Authority> GetAllQueryable()
        {
            return _dbContext.AC_Authority.AsQueryable();
        }

        public List<AC_Authority> GetAll()
        {
            return _dbContext.AC_Authority.ToList();
        }

        public AC_Authority GetById(int id)
        {
            // Returns null for an unknown code and throws if two rows share the code.
            return _dbContext.AC_Authority.SingleOrDefault(p => p.AuthorityCode == id);
        }
        public byte GetLocationCode(int id)
        {
            // An unknown code returns 0, the same value as a stored location code of 0.
            return _dbContext.AC_Authority.Where(p => p.AuthorityCode == id).Select(p => p.LocationCode).FirstOrDefault();
        }
        public byte GetAuthorityKind(int id)
        {
            return _dbContext.AC_Authority.Where(p => p.AuthorityCode == id).Select(p => p.AuthorityKind).FirstOrDefault();
        }
    }
}
