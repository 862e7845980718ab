/*
 * Read-only repository contract: lookup by int or string key, full listing, predicate search
 * passed as an expression, and an IQueryable for composing further queries.
 */
using DAL.TelleTor.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DAL.TelleTor.IRepositories
{
    public interface IGenericReadRepository<T> where T : class
    {

        T GetById(int id);

        T GetById(string id);

        IEnumerable<T> GetAll();
        IEnumerable<T> Find(Expression<Func<T, bool>> expression);

        IQueryable<T> GetAllQueryable();
    }

}
