/*
 * Converts strings to enum values and lists an enum's members as items holding an id, a name and a
 * display name. The lists are cached per enum type and current UI culture. GetEnumValues builds an
 * EnumItemData for each value from Enum.GetValues, with the display name read from
 * DisplayAttribute. It wraps the items in a read-only collection and stores it in Cache or
 * GenericCache, so later calls under the same culture get the stored instance back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;

namespace Fennetix.Common.Core.Extensions
{
    public static class EnumHelper
    {
        public static object GetEnumValue(this string value,
                                      Type enumType, object defaultValue = null, bool ignoreCase = false)
        {
            // Null or empty returns defaultValue; any other string goes to Enum.Parse, which
            // accepts names or numeric text and throws ArgumentException for an unknown name.
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            return Enum.Parse(enumType, value, ignoreCase);
        }

        public static TEnum GetEnumValue<TEnum>(this string value,
                                      TEnum defaultValue = default(TEnum), bool ignoreCase = false) where TEnum : struct, Enum
        {
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            return (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase);
        }

        #region Generic Cache
        public static readonly Dictionary<string, IReadOnlyCollection<EnumItemData>> GenericCache = new Dictionary<string, IReadOnlyCollection<EnumItemData>>();

        public static EnumDataCollection GetEnumValues(Type tEnum)
        {
            // The UI culture is part of the key because display names can be localized, so each
            // culture builds and keeps its own list.
            string fullname = tEnum.FullName + CultureInfo.CurrentUICulture.Name;

            if (Cache.ContainsKey(fullname))
            {
                return (EnumDataCollection)Cache[fullname];
            }

            // Enum.GetValues orders values by unsigned magnitude; two names sharing one value
            // yield two items with the same Name, since ToString returns one name per value.
            EnumDataCollection value = new EnumDataCollection(Enum.GetValues(tEnum).Cast<object>().Select(e => new EnumItemData(e)).ToList());
            Cache.Add(fullname, value);
            return value;
        }

        public static EnumDataCollection<TEnum> GetEnumValues<TEnum>() where TEnum : struct, Enum
        {
            var tEnum = typeof(TEnum);
            string fullname = tEnum.FullName + " - " + CultureInfo.CurrentUICulture.Name;

            if (GenericCache.ContainsKey(fullname))
            {
                return (EnumDataCollection<TEnum>)GenericCache[fullname];
            }

            EnumDataCollection<TEnum> value = new EnumDataCollection<TEnum>(Enum.GetValues(tEnum).Cast<TEnum>().Select(e => new EnumItemData<TEnum>(e)).ToList());
            GenericCache.Add(fullname, value);
            return value;
        }
        #endregion

        #region Simple Cache
        public static readonly Dictionary<string, IReadOnlyCollection<EnumItemData>> Cache = new Dictionary<string, IReadOnlyCollection<EnumItemData>>();
        #endregion
    }

    public class EnumItemData
    {
        public long Id { get; }
        public string Name { get; }
        public string DisplayName { get; }

        public EnumItemData()
        {

        }

        public EnumItemData(object e)
        {
            var tEnum = e.GetType();
            string evalueString = e.ToString();
            // Convert.ToInt64 throws OverflowException for ulong-based values above long.MaxValue.
            Id = Convert.ToInt64(e);
            Name = evalueString;
            // GetField looks the member up by its ToString name, so only single defined members
            // resolve; DisplayAttribute.GetName may return localized text, and without the
            // attribute the plain name is used.
            DisplayName = (tEnum.GetField(evalueString).GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault() as DisplayAttribute)?.GetName() ?? evalueString;
        }
    }

    public class EnumItemData<TEnum> : EnumItemData where TEnum : struct, Enum
    {
        public TEnum EnumId { get; }

        public EnumItemData()
        {

        }

        /// <summary>
        /// This overload leaves EnumId at its default value; only the TEnum constructor sets it.
        /// </summary>
        public EnumItemData(object e)
            : base(e)
        {
        }

        public EnumItemData(TEnum e)
            : base(e)
        {
            EnumId = e;
        }
    }

    public class EnumDataCollection : ReadOnlyCollection<EnumItemData>
    {
        public EnumDataCollection(IList<EnumItemData> list)
            : base(list)
        {
        }
    }

    public class EnumDataCollection<TEnum> : ReadOnlyCollection<EnumItemData<TEnum>> where TEnum : struct, Enum
    {
        public EnumDataCollection(IList<EnumItemData<TEnum>> list) : base(list)
        {
        }
    }
}
