using System;
using System.Data;
using System.Globalization;

namespace ERP.Integration.Cafe
{
    /// <summary>
    /// Reading of FoxPro result rows that CafeIntegrationModel calls beside the one-argument GetAs/GetAsString of
    /// ERP.Entities.Helpers: a column read with a fallback value, and a column that may be
    /// missing from the query (TryGetAs). Converted as the one-argument readers convert (blank text and DBNull
    /// count as no value; FoxPro logicals .T./T/1 read as true).
    /// </summary>
    public static class DataRecordReadExtensions
    {
        /// <summary>The column converted to T, or defaultValue when it is DBNull or blank text.</summary>
        public static T GetAs<T>(this IDataRecord record, string name, T defaultValue)
        {
            var value = record[name];
            return HasValue(value) ? Convert<T>(value) : defaultValue;
        }

        /// <summary>The column as text, or defaultValue when it is DBNull.</summary>
        public static string GetAsString(this IDataRecord record, string name, string defaultValue)
        {
            var value = record[name];
            return value == null || value is DBNull ? defaultValue : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The column converted to T; default(T) when the query has no such column or it holds no value.</summary>
        public static T TryGetAs<T>(this IDataRecord record, string name)
        {
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (string.Equals(record.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                {
                    var value = record.GetValue(i);
                    return HasValue(value) ? Convert<T>(value) : default;
                }
            }
            return default;
        }

        /// <summary>The column converted to T; defaultValue when the query has no such column or it holds no value.</summary>
        public static T TryGetAs<T>(this IDataRecord record, string name, T defaultValue)
        {
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (string.Equals(record.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                {
                    var value = record.GetValue(i);
                    return HasValue(value) ? Convert<T>(value) : defaultValue;
                }
            }
            return defaultValue;
        }

        private static bool HasValue(object value) =>
            value != null && !(value is DBNull) && !(value is string s && s.Trim().Length == 0);

        private static T Convert<T>(object value)
        {
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsInstanceOfType(value)) return (T)value;
            if (value is string s)
            {
                s = s.Trim();
                if (target == typeof(bool))
                    return (T)(object)(s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("T", StringComparison.OrdinalIgnoreCase) || s.Equals(".T.", StringComparison.OrdinalIgnoreCase));
                value = s;
            }
            if (target.IsEnum) return (T)Enum.ToObject(target, System.Convert.ToInt32(value, CultureInfo.InvariantCulture));
            return (T)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
