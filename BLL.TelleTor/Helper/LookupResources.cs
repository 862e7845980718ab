/*
 * Supplies fixed lookup lists for drop-downs. It pairs authority-kind codes 1 to 3 with their
 * localized names.
 */
using System.Collections.Generic;

using Models.TelleTor;
using Resource = Models.TelleTor.Resource;

namespace BLL.TelleTor.Helper
{
    public class LookupResources
    {
        /// <summary>
        /// نوعية جهة القرار
        /// </summary>
        /// <returns></returns>
        public static List<LookupDto> GetAuthorityKinds()
        {
            // Each call builds a new list, and the names are read from the resource class at call
            // time.
            return [
                new LookupDto{ LookupCode = 1, LookupName = Resource.AdminCommRes.MsgCEO },
                new LookupDto{ LookupCode = 2, LookupName = Resource.AdminCommRes.MsgAC },
                new LookupDto{ LookupCode = 3, LookupName = Resource.AdminCommRes.MsgOther },
                ];
        }
    }
}
