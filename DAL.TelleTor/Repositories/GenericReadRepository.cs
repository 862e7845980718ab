/*
 * Gives shared read access to any entity set of the context for repositories that subclass it.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.IRepositories;
using System.Linq.Expressions;

namespace DAL.TelleTor.Repositories;

public class GenericReadRepository<T> : IGenericReadRepository<T> where T : class
{
    protected readonly TelleTorContext context;

    public GenericReadRepository(TelleTorContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// The query is deferred and runs when enumerated; further LINQ on the returned IEnumerable
    /// runs in memory.
    /// </summary>
    public IEnumerable<T> Find(Expression<Func<T, bool>> expression)
    {
        return context.Set<T>().Where(expression);
    }

    public IEnumerable<T> GetAll()
    {
        return context.Set<T>().ToList();
    }

    /// <summary>
    /// Find checks entities already tracked before querying and returns null when the key is
    /// absent.
    /// </summary>
    public T GetById(int id)
    {
        return context.Set<T>().Find(id);
    }

    public T GetById(string id)
    {
        return context.Set<T>().Find(id);
    }

    public IQueryable<T> GetAllQueryable()
    {
        return context.Set<T>().AsQueryable();
    }
}
