/*
 * Declares read-only lookups over authority records: the full set or a queryable of them, one by
 * id, its location, kind or level, and the authority id found for a location and kind pair.
 */
using SharedKernel.Global.Entities;
using DAL.TelleTor.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface IAuthorityRepo<AC_Authority> : IDisposable
    {
        int GetAuthorityByLocationAndKind(byte locationCode, int authorityKind);
        byte? GetAuthorityLevel(int authoritycode);
        IQueryable<AC_Authority> GetAllQueryable();
        List<AC_Authority> GetAll();
        AC_Authority GetById(int id);
        byte GetLocationCode(int id);
        byte GetAuthorityKind(int id);
        IQueryable<AC_Authority> GetAuthorityByLocation(byte locationCode);
    }
}
