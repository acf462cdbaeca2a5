using System;
using System.Collections;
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
    /// <para>A plain call copies only the scalar members (value types, strings and arrays/lists of
    /// them, byte[] included): navigation members (nested objects and lists of objects) are not read
    /// and the target keeps its own (for example the empty collections its constructor creates), so
    /// callers attach the children themselves.</para>
    /// <para><c>prepareForTransport</c> and <c>fullClone</c> copy the whole graph, nested objects and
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
    /// it, unless <c>ignoreErrorOnCopySource</c>, which skips it.</para>
    /// </summary>
    public static class CloneExtensions
    {
        static readonly JsonSerializerOptions GraphOptions = new JsonSerializerOptions {
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            PropertyNameCaseInsensitive = true,
            MaxDepth = 256,
        };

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
            bool graph = (prepareForTransport || fullClone) && !isODataQuery;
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
            foreach (PropertyInfo targetProp in CloneHelper.GetProperties(typeof(T)).Values) {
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
            if (CloneHelper.IsSimpleType(t)) {
                return true;
            }
            if (t.IsArray) {
                return CloneHelper.IsSimpleType(t.GetElementType());
            }
            Type enumerable = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? t
                : t.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable != null && CloneHelper.IsSimpleType(enumerable.GetGenericArguments()[0]);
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
                if (!prop.CanRead || !prop.GetMethod.IsPublic || prop.GetIndexParameters().Length > 0) {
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
