using System.Text.RegularExpressions;

namespace Fennetix.Common.Data.Tools.DataSeeders
{
    public static class JsonCUtils
    {
        public static string RemoveComments(string jsoncData)
        {
            // Removes from // to the end of the line, skipping // inside string values such as
            // URLs.
            jsoncData = Regex.Replace(jsoncData, @"(""(?:\\.|[^""\\])*"")|\/\/.*", m => m.Groups[1].Success ? m.Value : string.Empty);
            jsoncData = Regex.Replace(jsoncData, @"\/\*(.*?)\*\/", string.Empty, RegexOptions.Singleline);
            // Drops the blank lines the comments leave behind, plus every carriage return, so CRLF
            // files come out with LF.
            jsoncData = Regex.Replace(jsoncData, @"^\s*$\n|\r", string.Empty, RegexOptions.Multiline);
            return jsoncData;
        }
    }
}
