// Stand-in for the vendor's DALTATO.ExtensionMethods.Paging (not to be had here): a page request,
// its sort columns, the page result, and ToPagingResult that sorts by property name, counts and
// takes one page in the query.
using System.Linq.Expressions;

namespace DALTATO.ExtensionMethods.Paging
{
    public enum SortDirection { Ascending, Descending }

    public class SortObject
    {
        public string ColumnName { get; set; }
        public SortDirection SortDirection { get; set; }
    }

    public class PagingRequest
    {
        /// <summary>1-based page number; with PageSize 0 or less every row is one page.</summary>
        public int PageIndex { get; set; } = 1;
        public int PageSize { get; set; }
        public SortObject[] Sort { get; set; }
    }

    public class PagingResult<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public int TotalCount { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }

    public static class PagingExtensions
    {
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> source, PagingRequest request)
        {
            request ??= new PagingRequest();
            var query = source;
            bool first = true;
            foreach (var sort in request.Sort ?? [])
            {
                if (string.IsNullOrWhiteSpace(sort?.ColumnName)) continue;
                var parameter = Expression.Parameter(typeof(T), "x");
                var property = Expression.PropertyOrField(parameter, sort.ColumnName);
                var lambda = Expression.Lambda(property, parameter);
                string method = (first ? "OrderBy" : "ThenBy") + (sort.SortDirection == SortDirection.Descending ? "Descending" : "");
                query = (IQueryable<T>)typeof(Queryable).GetMethods()
                    .Single(m => m.Name == method && m.GetParameters().Length == 2)
                    .MakeGenericMethod(typeof(T), property.Type)
                    .Invoke(null, [query, lambda]);
                first = false;
            }
            var result = new PagingResult<T> { TotalCount = query.Count(), PageIndex = Math.Max(1, request.PageIndex), PageSize = request.PageSize };
            if (request.PageSize > 0)
                query = query.Skip((result.PageIndex - 1) * request.PageSize).Take(request.PageSize);
            result.Items = query.ToList();
            return result;
        }
    }
}
