using System.Globalization;

namespace ERP.Core
{
    /// <summary>
    /// One company parameter kept in the ERP database (table paramconfig, row id = <see cref="Key"/>,
    /// text column valor). The value is read through the settings object that owns it and saved back
    /// through the same unit of work.
    /// </summary>
    public class CompanySetting<T>
    {
        private readonly CompanySettingsBase owner;
        private T value;
        private bool hasValue;
        private bool loaded;

        internal CompanySetting(CompanySettingsBase owner, string key, bool hasDefault, T defaultValue)
        {
            this.owner = owner;
            Key = key;
            HasDefault = hasDefault;
            DefaultValue = defaultValue;
        }

        /// <summary>Id of the paramconfig row.</summary>
        public string Key { get; }

        public bool HasDefault { get; }

        public T DefaultValue { get; }

        /// <summary>True when the database (or the preloaded dictionary) holds a value for this key.</summary>
        public bool HasValue
        {
            get
            {
                EnsureLoaded();
                return hasValue;
            }
        }

        /// <summary>
        /// The stored value; when none is stored, the default value unless the owner was built to omit
        /// defaults. A value type without stored value nor default throws, as Nullable does.
        /// </summary>
        public T Value
        {
            get
            {
                EnsureLoaded();
                if (hasValue) return value;
                if (HasDefault && !owner.OmitirValorPredeterminado) return DefaultValue;
                if (default(T) == null) return default;
                throw new InvalidOperationException($"El parámetro '{Key}' no tiene valor configurado.");
            }
            set
            {
                loaded = true;
                hasValue = true;
                this.value = value;
            }
        }

        /// <summary>Loads the value from its text form as stored in paramconfig.valor.</summary>
        public void Load(string text)
        {
            loaded = true;
            if (text == null)
            {
                hasValue = false;
                value = default;
                return;
            }
            value = CompanySettingConverter.FromText<T>(text);
            hasValue = true;
        }

        /// <summary>Text form of the current value as it is written to paramconfig.valor.</summary>
        public string ToText() => CompanySettingConverter.ToText(Value);

        /// <summary>Writes the current value to the paramconfig row of this key and saves the unit of work.</summary>
        public void Save() => Save(true);

        /// <summary>
        /// Writes the current value to the paramconfig row of this key and saves the unit of work, whatever
        /// the flag: the callers that pass false (the Pellarel staging store, the impairment configuration)
        /// save nothing after it.
        /// </summary>
        public void Save(bool saveChanges)
        {
            owner.SaveValue(Key, hasValue || (HasDefault && !owner.OmitirValorPredeterminado) ? ToText() : null);
        }

        public Task SaveAsync() => owner.SaveValueAsync(Key, ToText());

        internal void Reset()
        {
            loaded = false;
            hasValue = false;
            value = default;
        }

        private void EnsureLoaded()
        {
            if (loaded) return;
            Load(owner.ReadValue(Key));
        }

        public static explicit operator T(CompanySetting<T> setting) => setting.Value;

        public override string ToString() => HasValue || HasDefault ? Convert.ToString(Value, CultureInfo.InvariantCulture) : string.Empty;
    }

    /// <summary>Text conversion of parameter values (invariant culture; booleans also as 1/0, S/N).</summary>
    public static class CompanySettingConverter
    {
        public static T FromText<T>(string text)
        {
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target == typeof(string)) return (T)(object)text;
            string t = text.Trim();
            if (t.Length == 0)
            {
                if (default(T) == null) return default;
                return (T)(object)Activator.CreateInstance(target);
            }
            object result;
            if (target == typeof(bool))
            {
                switch (t.ToUpperInvariant())
                {
                    case "1": case "TRUE": case "S": case "SI": case "SÍ": case "Y": case "YES": case "T": result = true; break;
                    case "0": case "FALSE": case "N": case "NO": case "F": result = false; break;
                    default: result = bool.Parse(t); break;
                }
            }
            else if (target == typeof(DateTime))
            {
                result = DateTime.Parse(t, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            else if (target.IsEnum)
            {
                result = Enum.Parse(target, t, true);
            }
            else if (target == typeof(decimal))
            {
                result = decimal.Parse(t.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            else if (target == typeof(double))
            {
                result = double.Parse(t.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            else
            {
                result = Convert.ChangeType(t, target, CultureInfo.InvariantCulture);
            }
            return (T)result;
        }

        public static string ToText<T>(T value)
        {
            if (value == null) return null;
            object v = value;
            switch (v)
            {
                case string s: return s;
                case bool b: return b ? "True" : "False";
                case DateTime d: return d.ToString("o", CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }
    }
}
