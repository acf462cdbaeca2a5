/*
 * Date, time and timespan format strings, plus helpers that choose a timespan layout by its size
 * or spell it out in Spanish days, hours and minutes.
 */
using System;
using System.Linq;

namespace Fennetix.Common.Core.FormatStrings
{
    public sealed class DateTimeFormats
    {
        public const String DateSimple = "dd MMM yyyy";
        public const String DateSimple2 = "dd-MMM-yyyy";
        public const String DateSimple3 = "yyyyMMdd";
        public const String DateMonthYear = "MMM yyyy";
        /// <summary>
        /// Expands to "dd MMM yyyy, HH:mm:ss".
        /// </summary>
        public const String DateTimeSimple = DateSimple + ", HH:mm:ss";

        public static DateTime DateFromMinimum = new DateTime(1900, 1, 1);
        public static DateTime DateToMaximum = new DateTime(2999, 12, 31);

        public const string DateTimeSortableISOStandard = "s";

        public const String TimeSpan = @"hh\:mm\:ss";
        public const String TimeSpanMs = @"mm':'ss";
        public const String TimeSpan3ms = @"hh\:mm\:ss\.fff";
        public const String TimeSimple = "HH:mm:ss";



        public static string DynamicTimeFormat(DateTime? d)
        {
            return d.HasValue ? d.Value.ToString(TimeSimple) : DynamicTimeSpanFormat(null);
        }

        public static string DynamicTimeSpanFormat(TimeSpan? ts)
        {
            return ts.HasValue ? DynamicTimeSpanFormat(ts.Value) : "--:--:--";
        }

        public static string DynamicTimeSpanFormat(TimeSpan ts)
        {
            // The largest nonzero unit picks the layout: 1 day 2 h 3 min 4 s gives "1.02:03:04", 2
            // h 3 min 4 s gives "02:03:04", and 3 min 4 s gives "03:04".
            return ts.Days != 0 ? ts.ToString(@"d\.hh\:mm\:ss") : (ts.Hours != 0 ? ts.ToString(TimeSpan) : ts.ToString(@"mm\:ss"));
        }

        public static String TimeSpanDayAndHourFocusFormat(TimeSpan ts)
        {
            string dias = string.Empty;
            string horas = string.Empty;
            string minutos = string.Empty;
            if (ts.Days > 0)
            {
                dias = ts.Days.ToString() + " " + (ts.Days == 1 ? "día" : "días");
            }
            if (ts.Hours > 0)
            {
                horas = ts.Hours.ToString() + " horas";
            }

            // Minutes appear only when days and hours are both zero, and anything under a minute
            // shows as "1 min"; e.g. 1 day 5 h 30 min gives "1 día 5 horas".
            if (ts.Days == 0 && ts.Hours == 0)
            {
                minutos = ts.Minutes > 0? ts.Minutes.ToString() + " min" : "1 min";
            }

            // Empty parts are dropped, so the join leaves no doubled spaces.
            var l = new[] { dias, horas, minutos }.Where(s => !string.IsNullOrEmpty(s)).ToList();
            return string.Join(" ", l);
        }
    }
}
