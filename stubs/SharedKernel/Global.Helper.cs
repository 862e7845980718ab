// Stand-in for the vendor's SharedKernel.Global.Helper (not to be had here): Hijri dates through
// .NET's Umm al-Qura calendar, Razor templates rendered with RazorLight, AddRange on collections.
using System.Globalization;
using RazorLight;

namespace SharedKernel.Global.Helper
{
    public static class DateUtilities
    {
        /// <summary>The date in the Umm al-Qura calendar as dd/MM/yyyy, moved by adjustDays first.</summary>
        public static string ConvertDateToHijri(DateTime date, int adjustDays = 0)
        {
            var calendar = new UmAlQuraCalendar();
            var day = date.AddDays(adjustDays);
            if (day < calendar.MinSupportedDateTime || day > calendar.MaxSupportedDateTime) return string.Empty;
            return $"{calendar.GetDayOfMonth(day):00}/{calendar.GetMonth(day):00}/{calendar.GetYear(day):0000}";
        }
    }

    public static class ExtentionMethods
    {
        private static readonly RazorLightEngine Engine = new RazorLightEngineBuilder()
            .UseNoProject().UseMemoryCachingProvider().Build();

        /// <summary>Renders the Razor template with the model (a public type); null or empty gives the template back.</summary>
        public static string RazorParse(this string template, object model)
        {
            if (string.IsNullOrEmpty(template)) return template;
            string key = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(template)));
            return Engine.CompileRenderStringAsync(key, template, model).GetAwaiter().GetResult();
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items ?? []) collection.Add(item);
        }
    }
}
