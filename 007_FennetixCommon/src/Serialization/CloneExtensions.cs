using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Fennetix.Common.Serialization
{
    /// <summary>
    /// Copies an object (or each object of a sequence) into a new object of another type, member by
    /// member name (case-insensitive), through a JSON round trip, so the copy shares no reference
    /// with the source.
    /// <para>A plain call into another type copies only the scalar members (value types, strings and arrays/lists of
    /// them, byte[] included): navigation members (nested objects and lists of objects) are not read
    /// and the target keeps its own (for example the empty collections its constructor creates), so
    /// callers attach the children themselves.</para>
    /// <para><c>prepareForTransport</c> and <c>fullClone</c>, and a plain copy into the source's own
    /// type (a lazy-loading proxy is of another type), copy the whole graph, nested objects and
    /// lists too, into the target members' types; a reference back to an object already on the path
    /// is left null, so the copy has no cycles and can be serialized and sent.</para>
    /// <para><c>isODataQuery</c>: the source comes from a query (an entity, maybe a lazy-loading
    /// proxy): only its scalar members are read, so no navigation is loaded; it wins over the graph
    /// options.</para>
    /// <para><c>excludedProps</c>: source members left out (the target keeps its own value);
    /// <c>nestedModelFilters</c>: member name of a nested object or list -> members left out in it
    /// (graph copies only).</para>
    /// <para>A member that can't be copied (its getter throws, or its value doesn't fit the target
    /// member's type, e.g. a null into an int) throws <see cref="InvalidOperationException"/> naming
    /// it, unless <c>ignoreErrorOnCopySource</c>, which skips it. In a whole-graph copy a throwing
    /// getter's own exception is passed on as it is.</para>
    /// </summary>
    public static class CloneExtensions
    {
        static readonly JsonSerializerOptions GraphOptions = new JsonSerializerOptions {
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            PropertyNameCaseInsensitive = true,
            MaxDepth = 256,
        };

        // Own caches (thread-safe, services clone from concurrent requests); CloneHelper's are not.
        static readonly ConcurrentDictionary<Type, PropertyInfo[]> WritableProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();
        static readonly ConcurrentDictionary<Type, bool> ScalarTypes = new ConcurrentDictionary<Type, bool>();

        /// <summary>
        /// Public settable, non-indexed properties; of two names differing only in case or hidden
        /// with 'new', the most derived one.
        /// </summary>
        static PropertyInfo[] GetWritableProperties(Type t)
        {
            return WritableProperties.GetOrAdd(t, type => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.OrderByDescending(p => Depth(p.DeclaringType)).First())
                .ToArray());
        }

        static int Depth(Type t)
        {
            int depth = 0;
            for (; t != null; t = t.BaseType) {
                depth++;
            }
            return depth;
        }

        static bool IsSimple(Type t)
        {
            return t.IsValueType || t == typeof(string);
        }

        public static T CloneTo<T>(this object source, bool ignoreErrorOnCopySource)
        {
            return source.CloneTo<T>(excludedProps: null, ignoreErrorOnCopySource: ignoreErrorOnCopySource);
        }

        public static T CloneTo<T>(this object source, IEnumerable<string> excludedProps = null, IDictionary<string, IEnumerable<string>> nestedModelFilters = null,
            bool isODataQuery = false, bool prepareForTransport = false, bool fullClone = false, bool ignoreErrorOnCopySource = false)
        {
            if (source == null) {
                return default;
            }
            bool graph = (prepareForTransport || fullClone || source.GetType() == typeof(T)) && !isODataQuery;
            JsonObject node = ToNode(source, graph, ignoreErrorOnCopySource);

            if (excludedProps != null) {
                foreach (string name in excludedProps) {
                    Remove(node, name);
                }
            }
            if (graph && nestedModelFilters != null) {
                foreach (var filter in nestedModelFilters) {
                    JsonNode nested = Find(node, filter.Key);
                    IEnumerable<JsonObject> nestedObjects = nested is JsonObject o ? new[] { o }
                        : nested is JsonArray a ? a.OfType<JsonObject>() : Enumerable.Empty<JsonObject>();
                    foreach (JsonObject nestedObject in nestedObjects) {
                        foreach (string name in filter.Value ?? Enumerable.Empty<string>()) {
                            Remove(nestedObject, name);
                        }
                    }
                }
            }

            T target = (T)Activator.CreateInstance(typeof(T), nonPublic: true);
            var values = new Dictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in node) {
                values.TryAdd(kv.Key, kv.Value);
            }
            foreach (PropertyInfo targetProp in GetWritableProperties(typeof(T))) {
                if (!values.TryGetValue(targetProp.Name, out JsonNode value)) {
                    continue;
                }
                object converted;
                try {
                    converted = value == null ? null : value.Deserialize(targetProp.PropertyType, GraphOptions);
                    if (converted == null && targetProp.PropertyType.IsValueType && Nullable.GetUnderlyingType(targetProp.PropertyType) == null) {
                        throw new JsonException("null no cabe en un tipo no anulable");
                    }
                } catch (Exception ex) when (ex is JsonException || ex is NotSupportedException || ex is InvalidOperationException) {
                    if (ignoreErrorOnCopySource) {
                        continue;
                    }
                    throw new InvalidOperationException($"No se puede copiar '{source.GetType().FullName}[{targetProp.Name}]' en '{typeof(T).FullName}[{targetProp.Name}]' ({targetProp.PropertyType.Name}): {ex.Message}", ex);
                }
                targetProp.SetValue(target, converted);
            }
            return target;
        }

        /// <summary>
        /// Each element is copied as by the single-object form, in order; a null element gives a
        /// default element. The copies are made at once (not lazily).
        /// </summary>
        public static List<T> CloneTo<T>(this IEnumerable source, IEnumerable<string> excludedProps = null, IDictionary<string, IEnumerable<string>> nestedModelFilters = null,
            bool isODataQuery = false, bool prepareForTransport = false, bool fullClone = false, bool ignoreErrorOnCopySource = false)
        {
            if (source == null) {
                return null;
            }
            var result = new List<T>();
            foreach (object item in source) {
                result.Add(item.CloneTo<T>(excludedProps, nestedModelFilters, isODataQuery, prepareForTransport, fullClone, ignoreErrorOnCopySource));
            }
            return result;
        }

        /// <summary>
        /// Value types, strings, and arrays or lists whose elements are such (byte[] included).
        /// </summary>
        static bool IsScalar(Type t)
        {
            return ScalarTypes.GetOrAdd(t, type => {
                if (IsSimple(type)) {
                    return true;
                }
                if (type.IsArray) {
                    return IsSimple(type.GetElementType());
                }
                Type enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? type
                    : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                return enumerable != null && IsSimple(enumerable.GetGenericArguments()[0]);
            });
        }

        static JsonObject ToNode(object source, bool graph, bool ignoreErrorOnCopySource)
        {
            if (graph) {
                try {
                    return (JsonObject)JsonSerializer.SerializeToNode(source, source.GetType(), GraphOptions);
                } catch (Exception) when (ignoreErrorOnCopySource) {
                    // Some member could not be written: copy member by member, leaving the bad
                    // ones out.
                }
            }
            var node = new JsonObject();
            foreach (PropertyInfo prop in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                // A member hidden with 'new' is listed after the derived one, which is kept.
                if (!prop.CanRead || !prop.GetMethod.IsPublic || prop.GetIndexParameters().Length > 0 || node.ContainsKey(prop.Name)) {
                    continue;
                }
                if (!graph && !IsScalar(prop.PropertyType)) {
                    continue;
                }
                try {
                    node[prop.Name] = JsonSerializer.SerializeToNode(prop.GetValue(source), prop.PropertyType, GraphOptions);
                } catch (Exception ex) {
                    if (ignoreErrorOnCopySource) {
                        continue;
                    }
                    Exception inner = ex is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : ex;
                    throw new InvalidOperationException($"No se puede leer '{source.GetType().FullName}[{prop.Name}]': {inner.Message}", inner);
                }
            }
            return node;
        }

        static JsonNode Find(JsonObject node, string name)
        {
            string key = node.Select(kv => kv.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            return key == null ? null : node[key];
        }

        static void Remove(JsonObject node, string name)
        {
            foreach (string key in node.Select(kv => kv.Key).Where(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)).ToList()) {
                node.Remove(key);
            }
        }
    }
}
