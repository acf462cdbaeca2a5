using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Linq;

namespace ERP.Core.Extensions
{
    public static class TraceStringExtensions
    {
        /// <summary>Writes the text as a line of the trace log (progress messages of long processes).</summary>
        public static void WriteLine(this string text) => Trace.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {text}");
    }
}

namespace ERP.Core
{
    public static class MatheUtilityExtensions
    {
        /// <summary>Rounds with the rounding formula (see <see cref="MatheUtility.RoundCustom(decimal?, int, string)"/>).</summary>
        public static decimal RoundCustom(this decimal valor, int factor, string formula) => MatheUtility.RoundCustom(valor, factor, formula);

        public static decimal RoundCustom(this decimal? valor, int factor, string formula) => MatheUtility.RoundCustom(valor, factor, formula);
    }
}

namespace ERP.Entities
{
    /// <summary>String helpers of the ERP integrations (fixed-width files).</summary>
    public static class ErpStringExtensions
    {
        /// <summary>The first <paramref name="length"/> characters (the whole text when shorter; null stays null).</summary>
        public static string Left(this string text, int length)
        {
            if (text == null) return null;
            if (length <= 0) return string.Empty;
            return text.Length <= length ? text : text.Substring(0, length);
        }

        /// <summary>The last <paramref name="length"/> characters (the whole text when shorter; null stays null).</summary>
        public static string Right(this string text, int length)
        {
            if (text == null) return null;
            if (length <= 0) return string.Empty;
            return text.Length <= length ? text : text.Substring(text.Length - length);
        }

        /// <summary>
        /// Number at the start of the text, as Visual Basic's Val: leading blanks skipped, digits with
        /// an optional sign and decimal point read until the first other character; 0 when none.
        /// </summary>
        public static double Val(this string text) => NumericHelper.Val(text);
    }

    /// <summary>Reading typed values from XML elements.</summary>
    public static class XElementExtensions
    {
        /// <summary>Value of the child element converted to T; default(T) when the child is missing or empty.</summary>
        public static T TryGetAs<T>(this XElement element, string childName)
        {
            var child = element?.Element(childName);
            if (child == null || string.IsNullOrWhiteSpace(child.Value)) return default;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            var text = child.Value.Trim();
            if (target == typeof(bool))
            {
                var b = text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("S", StringComparison.OrdinalIgnoreCase);
                return (T)(object)b;
            }
            if (target.IsEnum) return (T)Enum.Parse(target, text, true);
            return (T)Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }
}

namespace ERP.Entities.Helpers
{
    /// <summary>Typed reading of data records by column name (DBNull becomes default).</summary>
    public static class DataRecordExtensions
    {
        public static T GetAs<T>(this IDataRecord record, string name)
        {
            var value = record[name];
            if (value == null || value is DBNull) return default;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsInstanceOfType(value)) return (T)value;
            if (value is string s)
            {
                s = s.Trim();
                if (s.Length == 0) return default;
                if (target == typeof(bool)) return (T)(object)(s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("T", StringComparison.OrdinalIgnoreCase) || s.Equals(".T.", StringComparison.OrdinalIgnoreCase));
                value = s;
            }
            if (target.IsEnum) return (T)Enum.ToObject(target, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>The column as text (null for DBNull).</summary>
        public static string GetAsString(this IDataRecord record, string name)
        {
            var value = record[name];
            return value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The column as text without surrounding blanks (fixed-width columns; null for DBNull).</summary>
        public static string GetAsTrimmedString(this IDataRecord record, string name) => record.GetAsString(name)?.Trim();
    }
}

namespace ERP.Entities.Tools.Extensions
{
    public static class EnumParseExtensions
    {
        /// <summary>The enum value named (or numbered) by the text, ignoring case.</summary>
        /// <exception cref="ArgumentException">The text names no value of the enum.</exception>
        public static T ParseEnum<T>(this string text) where T : struct, Enum
        {
            if (Enum.TryParse<T>(text?.Trim(), true, out var value) && (Enum.IsDefined(typeof(T), value) || !int.TryParse(text, out _)))
                return value;
            throw new ArgumentException($"'{text}' no es un valor válido de {typeof(T).Name}.", nameof(text));
        }
    }
}

/// <summary>Numbers from text as Visual Basic reads them.</summary>
public static class NumericHelper
{
    /// <summary>Number at the start of the text (blanks skipped, sign, digits, one decimal point); 0 when none.</summary>
    public static double Val(string text)
    {
        if (string.IsNullOrEmpty(text)) return 0d;
        var s = text.TrimStart();
        int i = 0;
        var sb = new System.Text.StringBuilder();
        if (i < s.Length && (s[i] == '-' || s[i] == '+')) sb.Append(s[i++]);
        bool punto = false;
        for (; i < s.Length; i++)
        {
            char c = s[i];
            if (char.IsDigit(c)) sb.Append(c);
            else if (c == '.' && !punto) { punto = true; sb.Append(c); }
            else if (c == ' ' || c == '\t') continue;
            else break;
        }
        return double.TryParse(sb.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0d;
    }

    public static double Val(object value) => value == null ? 0d : Val(Convert.ToString(value, CultureInfo.InvariantCulture));
}

/// <summary>Date differences as Visual Basic computes them.</summary>
public static class DateHelper
{
    public enum DateInterval
    {
        Year,
        Quarter,
        Month,
        DayOfYear,
        Day,
        WeekOfYear,
        Weekday,
        Hour,
        Minute,
        Second,
    }

    /// <summary>Number of interval boundaries between the two dates (negative when date2 is before date1).</summary>
    public static long DateDiff(DateInterval interval, DateTime date1, DateTime date2)
    {
        switch (interval)
        {
            case DateInterval.Year: return date2.Year - date1.Year;
            case DateInterval.Quarter: return (date2.Year - date1.Year) * 4 + ((date2.Month - 1) / 3 - (date1.Month - 1) / 3);
            case DateInterval.Month: return (date2.Year - date1.Year) * 12 + date2.Month - date1.Month;
            case DateInterval.Day:
            case DateInterval.DayOfYear: return (long)(date2.Date - date1.Date).TotalDays;
            case DateInterval.Weekday: return (long)(date2.Date - date1.Date).TotalDays / 7;
            case DateInterval.WeekOfYear:
                return ((long)(date2.Date.AddDays(-(int)date2.DayOfWeek) - date1.Date.AddDays(-(int)date1.DayOfWeek)).TotalDays) / 7;
            case DateInterval.Hour: return (long)(Truncate(date2, TimeSpan.TicksPerHour) - Truncate(date1, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour;
            case DateInterval.Minute: return (long)(Truncate(date2, TimeSpan.TicksPerMinute) - Truncate(date1, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute;
            case DateInterval.Second: return (long)(Truncate(date2, TimeSpan.TicksPerSecond) - Truncate(date1, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond;
            default: throw new ArgumentOutOfRangeException(nameof(interval));
        }
    }

    private static long Truncate(DateTime d, long ticks) => d.Ticks - d.Ticks % ticks;
}
