using System;
using ClosedXML.Excel;

namespace Fennetix.Common.DataIO.Excel
{
    /// <summary>
    /// ClosedXML 0.100+ hands cell values out as XLCellValue, where the reader was written for the
    /// plain object earlier versions gave: empty cell "", text string, number double, boolean bool,
    /// date DateTime, time TimeSpan, error its text.
    /// </summary>
    internal static class XLCellValueExtensions
    {
        public static object ToObject(this XLCellValue value)
        {
            switch (value.Type)
            {
                case XLDataType.Blank: return string.Empty;
                case XLDataType.Boolean: return value.GetBoolean();
                case XLDataType.Number: return value.GetNumber();
                case XLDataType.Text: return value.GetText();
                case XLDataType.DateTime: return value.GetDateTime();
                case XLDataType.TimeSpan: return value.GetTimeSpan();
                default: return value.ToString();
            }
        }
    }
}
