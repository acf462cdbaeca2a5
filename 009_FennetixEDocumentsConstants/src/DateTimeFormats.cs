/*
 * Shared date, time and duration format strings, plus helpers that turn nullable dates and time
 * spans into display text and fixed lower and upper date bounds. The TimeSpan patterns escape
 * their separators with backslashes, as .NET custom TimeSpan formats require.
 */
using System;
using System.Linq;

namespace Fennetix.EDocuments.Constants;

public sealed class DateTimeFormats
{
    public const string DateSimple = "dd MMM yyyy";
    public const string DateSimple2 = "dd-MMM-yyyy";
    public const string DateSimple3 = @"yyyyMMdd";
    public const string DateMonthYear = "MMM yyyy";
    public const string DateSimple4 = @"yyyy-MM-dd";
    public const string DateTimeSimple = "dd MMM yyyy, HH:mm:ss";
    public const string DateTimeSortableISOStandard = "s"; //  2010-04-17T18:22:18
    /// <summary>
    /// Inside this class, TimeSpan in a type position still means System.TimeSpan, while in an
    /// expression such as ts.ToString(TimeSpan) it means this string constant.
    /// </summary>
    public const string TimeSpan = @"hh\:mm\:ss";
    public const string TimeSpanMs = @"mm':'ss";
    public const string TimeSpan3ms = @"hh\:mm\:ss\.fff";
    public const string TimeSimple = @"HH:mm:ss";

    public static string DynamicTimeFormat(DateTime? d)
    {
        return d.HasValue ? d.Value.ToString(TimeSimple) : "--:--:--";
    }

    public static string DynamicTimeSpanFormat(TimeSpan? ts)
    {
        if (ts.HasValue)
        {
            return DynamicTimeSpanFormat(ts.Value);
        }

        return "--:--:--";
    }

    /// <summary>
    /// Leading units that are zero are dropped: 1 day 2 h 3 min 4 s gives "1.02:03:04", 2 h 5 min
    /// gives "02:05:00", and 5 min 7 s gives "05:07".
    /// </summary>
    public static string DynamicTimeSpanFormat(TimeSpan ts)
    {
        if (ts.Days != 0)
        {
            return ts.ToString(@"d\.hh\:mm\:ss");
        }
        if (ts.Hours != 0)
        {
            return ts.ToString(TimeSpan);

        }
        return ts.ToString(@"mm\:ss");
    }

    /// <summary>
    /// Hours always take the plural. Minutes appear only when days and hours are both zero, and
    /// anything under a minute prints "1 min"; 1 day 3 h 20 min gives "1 día 3 horas".
    /// </summary>
    public static string TimeSpanDayAndHourFocusFormat(TimeSpan ts)
    {
        string strDays = string.Empty;
        string strHours = string.Empty;
        string strMinutes = string.Empty;

        if (ts.Days > 0)
        {
            strDays = ts.Days.ToString() + " " + (ts.Days == 1 ? "día" : "días");
        }

        if (ts.Hours > 0)
        {
            strHours = ts.Hours.ToString() + " horas";
        }

        if (ts.Days == 0 && ts.Hours == 0)
        {
            if (ts.Minutes > 0)
            {
                strMinutes = ts.Minutes.ToString() + " min";
            }
            else
            {
                strMinutes = "1 min";
            }
        }

        var parts = new string[] { strDays, strHours, strMinutes }.Where(s => !string.IsNullOrEmpty(s)).ToList();

        return string.Join(" ", parts);
    }

    /// <summary>
    /// Each read builds a new DateTime whose Kind is Unspecified.
    /// </summary>
    public static DateTime DateFromMinimum  {  get  {    return new DateTime(1900, 1, 01 );  }}
    public static DateTime DateToMaximum { get { return new DateTime(2999, 12, 31); } }
}
