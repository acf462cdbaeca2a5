/*
 * Copies values between objects by matching public property names without regard to case,
 * converting each value to the target property's type. Each type's property map is built once by
 * reflection and kept in a thread-safe cache. CopyTo, Map, Set and Get all look properties up
 * through that cache, and TryConvert decides every conversion. CopyTo handles only simple types,
 * so nested objects and collections are never copied.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace ERP.Core
{
    /// <summary>
    /// Copies values between objects by property name (case-insensitive), converting simple types;
    /// used to turn integration DTOs into entities and back.
    /// </summary>
    public static class EntityMapper
    {
        /// <summary>
        /// Keyed by runtime type and never cleared, so each type is reflected only once for the
        /// life of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> cache = new();

        /// <summary>
        /// Indexers are excluded; when two properties share a name apart from case, or a derived
        /// class hides a base property, the first one found wins.
        /// </summary>
        private static Dictionary<string, PropertyInfo> Props(Type t) => cache.GetOrAdd(t, x =>
            x.GetProperties(BindingFlags.Public | BindingFlags.Instance)
             .Where(p => p.GetIndexParameters().Length == 0)
             .GroupBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
             .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase));

        public static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid) || t == typeof(TimeSpan);
        }

        /// <summary>Copies the simple-typed properties of source onto target; returns target.</summary>
        public static T CopyTo<T>(object source, T target, bool skipNulls = false, params string[] except)
        {
            if (source == null || target == null) return target;
            var targetProps = Props(target.GetType());
            foreach (var sp in Props(source.GetType()).Values)
            {
                if (!sp.CanRead || !IsSimple(sp.PropertyType)) continue;
                if (except.Contains(sp.Name, StringComparer.OrdinalIgnoreCase)) continue;
                // A source property is copied only when the target has a writable simple property
                // of the same name; otherwise it is skipped without error.
                if (!targetProps.TryGetValue(sp.Name, out var tp) || !tp.CanWrite || !IsSimple(tp.PropertyType)) continue;
                var value = sp.GetValue(source);
                // With skipNulls false, a null clears the target property, except that TryConvert
                // refuses null for a non-nullable value type and the old value stays.
                if (value == null && skipNulls) continue;
                if (TryConvert(value, tp.PropertyType, out var converted)) tp.SetValue(target, converted);
            }
            return target;
        }

        public static T Map<T>(object source) where T : new() => CopyTo(source, new T());

        /// <summary>Sets a property by name when the object has it; returns false when it does not.</summary>
        public static bool Set(object target, string property, object value)
        {
            // Returns false, without throwing, for a null target, an unknown or read-only
            // property, or a value that cannot be converted.
            if (target == null || !Props(target.GetType()).TryGetValue(property, out var p) || !p.CanWrite) return false;
            if (!TryConvert(value, p.PropertyType, out var converted)) return false;
            p.SetValue(target, converted);
            return true;
        }

        public static object Get(object source, string property)
        {
            // A null result means either that there is no such property or that its value is null;
            // callers cannot tell the two apart.
            if (source == null || !Props(source.GetType()).TryGetValue(property, out var p)) return null;
            return p.GetValue(source);
        }

        public static bool TryConvert(object value, Type type, out object result)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                result = null;
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            }
            if (target.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            // Strings are built with the invariant culture and other types go through
            // Convert.ChangeType with it, so "1.5" converts to 1.5m under any thread culture.
            try
            {
                // Enum targets parse strings by name, ignoring case, and take numbers through
                // Enum.ToObject; bool targets read "1", "true" or "S" as true and any other string
                // as false, so "0" and "N" both give false.
                if (target.IsEnum)
                    result = value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
                else if (target == typeof(bool) && value is string b)
                    result = b == "1" || b.Equals("true", StringComparison.OrdinalIgnoreCase) || b.Equals("S", StringComparison.OrdinalIgnoreCase);
                else if (target == typeof(string))
                    result = value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
                else
                    result = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                // Only parse, cast, overflow and argument errors become false; for example, 300
                // converted to byte overflows, and an unknown enum name fails to parse.
                result = null;
                return false;
            }
        }
    }
}
