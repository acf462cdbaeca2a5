/*
 * Adds AsJson and AsObj extension methods that run Json.NET with one set of settings, so text
 * written by one reads back through the other.
 */
using Newtonsoft.Json;

namespace Fennetix.Licensing.Dto
{
    public static class Extensions
    {
        /// <summary>
        /// Builds fresh settings on each call: ISO dates with kind and offset kept, unknown members
        /// ignored, nulls written, and arrays wrapped with reference ids, so a list of 1 and 2
        /// becomes {"$id":"1","$values":[1,2]}.
        /// </summary>
        private static JsonSerializerSettings settings()
        {
            var settings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                NullValueHandling = NullValueHandling.Include,
                PreserveReferencesHandling = PreserveReferencesHandling.Arrays,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            };
            return settings;
        }

        public static string AsJson(this object o)
        {
            return JsonConvert.SerializeObject(o, settings());
        }

        /// <summary>
        /// Uses the same settings so the $id and $values wrappers written by AsJson are read back.
        /// </summary>
        public static T AsObj<T>(this string s)
        {
            return JsonConvert.DeserializeObject<T>(s, settings());
        }
    }
}
