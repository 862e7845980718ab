/*
 * Reads ConfigParameter rows either as a single scalar through a formatted SQL string or as many
 * rows through LINQ on TelleTorContext.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.IRepositories;
using DAL.TelleTor.Model;
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.Repositories
{
    public class ConfigParametersRepo : IConfigParametersRepo
    {
        private TelleTorContext _context;
        public ConfigParametersRepo(TelleTorContext context)
        {
            _context = context;
        }



        public object GetConfigParameterValueByKey(string key)
        {
            // Trimming and doubling single quotes keeps the key inside the quoted literal, so "
            // A'B " becomes WHERE ConfigKey='A''B'.
            string Query = string.Format(ConfigParametersKeys.QueryGetConfigParameterValueByKey, key.Trim().Replace("'", "''"));

            return _context.GetSqlQueryScalar(Query);
        }
        public Dictionary<string, string> GetByIdz(List<string> configKeys)
        {
            // Null values become "", which the ConfigParameters helpers treat as missing; lookups
            // ignore letter case, and two keys that differ only in case throw when the dictionary
            // is built.
            Dictionary<string, string> result = _context.ConfigParameters.Where(p => configKeys.Contains(p.ConfigKey)).ToDictionary(
                x => x.ConfigKey,
                x => x.ConfigValue ?? string.Empty,
                 StringComparer.OrdinalIgnoreCase
                );
            return result;
        }

        public List<string> GetConfigValueLstByIdz(List<string> configKeys)
        {
            // Values come back without their keys and in database order, and keys with no row are
            // skipped, so positions need not line up with configKeys.
            var result = _context.ConfigParameters.Where(p => configKeys.Contains(p.ConfigKey))
                .Select(x => x.ConfigValue)
                .ToList();

            return result;
        }
    }
}
