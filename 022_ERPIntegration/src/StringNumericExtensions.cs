// Stands in for the IsNumeric() string extension of the Fennetix.Common.Core library that no part holds;
// WoocommerceSync/articulo_synchronizer.cs picks with it the brands whose code is a number.
using System.Globalization;

namespace Fennetix.Common.Core
{
    public static class StringNumericExtensions
    {
        /// <summary>
        /// True when the text, trimmed, is a number (an optional sign, digits and at most one decimal point:
        /// "15", "-3", "2.5"); false for null, empty or any other text ("A1", "1,000").
        /// </summary>
        public static bool IsNumeric(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;
            return decimal.TryParse(text.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture, out _);
        }
    }
}
