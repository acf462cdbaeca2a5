// Stands in for the TryParse<T>() value-conversion extension of the Fennetix.Common.Extensions library, which
// no part holds; DynamicsAX/AXIntegrationModel.ServiceObjectsAndOrders.cs reads AX query fields with it.
using System;
using System.Globalization;

namespace Fennetix.Common.Extensions
{
    public static class ConversionExtensions
    {
        /// <summary>
        /// The value converted to T (a nullable T takes its underlying type; text such as "1", "0", "true" is
        /// read invariantly), or default(T) when the value is null or can't be converted. For example
        /// ((bool?)true).TryParse&lt;bool?&gt;() gives true, "12".TryParse&lt;int&gt;() gives 12, "x".TryParse&lt;int?&gt;() gives null.
        /// </summary>
        public static T TryParse<T>(this object value)
        {
            if (value == null || value is DBNull)
                return default;
            if (value is T same)
                return same;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (value is string text)
                {
                    text = text.Trim();
                    if (text.Length == 0)
                        return default;
                    if (target == typeof(bool))
                    {
                        if (bool.TryParse(text, out var b))
                            return (T)(object)b;
                        if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var n))
                            return (T)(object)(n != 0);
                        return default;
                    }
                    if (target.IsEnum)
                        return (T)Enum.Parse(target, text, true);
                    return (T)Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                }
                return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return default;
            }
        }
    }
}
