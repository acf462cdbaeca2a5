/*
 * Stores typed settings in an IAppSettingsService and falls back to a given default when a key is
 * absent. Plain values go straight to the service. Nullable values, lists and dictionaries are
 * stored as XML strings through XmlSerialization, with dictionaries flattened into lists of
 * SerializableKeyValuePair. A value must be read with the same overload it was written with,
 * because each overload assumes its own storage format.
 */
using Fennetix.Common.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fennetix.Common.Settings
{
    /// <summary>
    /// Key and Value have public setters so that XmlSerializer can write and read them; the
    /// read-only properties of KeyValuePair don't allow this.
    /// </summary>
    public struct SerializableKeyValuePair<TKey, TValue>
    {
        public SerializableKeyValuePair(TKey key, TValue value) : this()
        {
            this.Key = key;
            this.Value = value;
        }

        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }

    public class AppSettingsBase
    {
        public AppSettingsBase(IAppSettingsService appSettingsService)
        {
            if (appSettingsService == null) {
                throw new ArgumentNullException(nameof(appSettingsService));
            }
            this.AppSettingsService = appSettingsService;
        }

        public IAppSettingsService AppSettingsService { get; }

        public T GetValue<T>(string key, T defaultValue)
        {
            if (!AppSettingsService.Contains(key)) {
                return defaultValue;
            }

            // For Nullable<> types the stored string is XML, and an empty string means null.
            // SetValue writes "" for a null int?, and this reads it back as default(T), which is
            // null.
            if (Nullable.GetUnderlyingType(typeof(T)) != null) {
                // Objeto nullable, serializado con XmlSerializer
                string jsonValue = AppSettingsService.GetValue<string>(key);
                return !String.IsNullOrEmpty(jsonValue) ? XmlSerialization.Deserialize<T>(jsonValue) : default(T);
            }
            return AppSettingsService.GetValue<T>(key);
        }

        public List<T> GetValue<T>(string key, List<T> defaultValue)
        {
            if (!AppSettingsService.Contains(key)) {
                return defaultValue;
            }

            return XmlSerialization.Deserialize<List<T>>(AppSettingsService.GetValue<string>(key));
        }

        public Dictionary<TKey, TValue> GetValue<TKey, TValue>(string key, Dictionary<TKey, TValue> defaultValue)
        {
            if (!AppSettingsService.Contains(key)) {
                return defaultValue;
            }

            // A null argument with an explicit struct type argument can only bind to the List<T>
            // overload. If the stored list holds duplicate keys, Dictionary.Add throws
            // ArgumentException.
            List<SerializableKeyValuePair<TKey, TValue>> list = GetValue<SerializableKeyValuePair<TKey, TValue>>(key, null);
            var dictionary = new Dictionary<TKey, TValue>();
            foreach (var kv in list) {
                dictionary.Add(kv.Key, kv.Value);
            }
            return dictionary;
        }

        public void SetValue<T>(string key, T value)
        {
            if (Nullable.GetUnderlyingType(typeof(T)) != null) {
                // Objeto nullable, hay que serializarlo con XmlSerializer
                string str = EqualityComparer<T>.Default.Equals(value, default(T)) ? String.Empty : XmlSerialization.Serialize<T>(value);
                AppSettingsService.SetValue<string>(key, str);
            } else if (typeof(T) == typeof(string) && EqualityComparer<T>.Default.Equals(value, default(T))) {
                AppSettingsService.SetValue<string>(key, String.Empty);
            } else {
                AppSettingsService.SetValue<T>(key, value);
            }
        }

        public void SetValue<T>(string key, List<T> value)
        {
            var str = XmlSerialization.Serialize<List<T>>(value);
            AppSettingsService.SetValue<string>(key, str);
        }

        public void SetValue<TKey, TValue>(string key, Dictionary<TKey, TValue> value)
        {
            var list = value.Select(kv => new SerializableKeyValuePair<TKey, TValue>(kv.Key, kv.Value));
            // With the explicit pair type, only the List<T> overload applies, so the dictionary is
            // stored as an XML list of pairs.
            SetValue<SerializableKeyValuePair<TKey, TValue>>(key, list.ToList());
        }

        public void Reset(string key)
        {
            if (AppSettingsService.Contains(key)) {
                AppSettingsService.Remove(key);
            }
        }
    }
}
