/*
 * Read-write repository contract; GetAll returns an IReadOnlyList and Edit takes the id alongside
 * the entity. No save method is declared, so committing changes happens outside this contract.
 */
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories
{
    public interface IGenericRepo<T> where T : class
    {
        T GetById(int id);
        IReadOnlyList<T> GetAll();

        IQueryable<T> GetAllQueryable();

      
        void Add(T entity);
        void AddRange(IEnumerable<T> entities);

        void Edit(int id,T entity);

        void Remove(T entity);
        void RemoveRange(IEnumerable<T> entities);
    }

}
