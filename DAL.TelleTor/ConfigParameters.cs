/*
 * Reads typed settings out of a key/value dictionary, such as the one
 * ConfigParametersRepo.GetByIdz builds, and holds the SQL template and key names used to look
 * settings up. A missing key or an empty value gives false or 0 rather than an error, while a
 * present value that does not parse throws from its Convert call.
 */
namespace DAL.TelleTor
{
    public static class ConfigParameters
    {
        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any letter case, so "True" gives true, a
        /// missing key or "" gives false, and "1" throws a FormatException.
        /// </summary>
        public static bool GetBoolConfig(Dictionary<string, string> configDict, string key)
        {
            return configDict.TryGetValue(key, out string? value)
                && !string.IsNullOrEmpty(value)
                && Convert.ToBoolean(value);
        }
        public static int GetIntConfig(Dictionary<string, string> configDict, string key)
        {
            if (configDict.TryGetValue(key, out string? value) && !string.IsNullOrEmpty(value))
            {
                return Convert.ToInt32(value);
            }
            return 0;
        }
        public static double GetDoubleConfig(Dictionary<string, string> configDict, string key)
        {
            if (configDict.TryGetValue(key, out string? value) && !string.IsNullOrEmpty(value))
            {
                return Convert.ToDouble(value);
            }
            return 0;
        }
    }

    public static class ConfigParametersKeys
    {
        /// <summary>
        /// The {0} placeholder is filled by string.Format in
        /// ConfigParametersRepo.GetConfigParameterValueByKey, which doubles any single quotes in
        /// the key first.
        /// </summary>
        public static string QueryGetConfigParameterValueByKey
        {
            get
            {
                return "SELECT ConfigValue FROM ConfigParameter WHERE ConfigKey='{0}'";
            }
        }

        public static string ACPendingOnOneAuthority { get { return "ACPendingOnOneAuthority"; } }
        public static string ACViewRepliesOfOtherAuthorities { get { return "ACViewRepliesOfOtherAuthorities"; } }

        public static string AcCanExportTransaction { get { return "AcCanExportTransaction"; } }
        public static string ACDefaultPenaltyDepartment { get { return "ACDefaultPenaltyDepartment"; } }
        public static string AccNotificationAuthorityAuthorizationExpiry { get { return "AccNotificationAuthorityAuthorizationExpiry"; } }


    }
}
