/*
 * Wraps System.Text.Json with default options to turn objects into JSON and back, and to read one
 * named property from the top level of a JSON object.
 */
using System;
using System.Text.Json;

namespace Fennetix.Common.Serialization
{
    public static class JsonSerialization
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        public static object? Deserialize(string str, Type deserializeAs)
        {
            return JsonSerializer.Deserialize(str, deserializeAs);
        }

        public static T Deserialize<T>(string str)
        {
            return (T)JsonSerializer.Deserialize<T>(str);
        }

        public static object? GetTokenAs(string json, string tokenKey, Type objectType)
        {
            // The parsed document is disposed on return, so the property is deserialized into a
            // standalone value first. GetProperty matches the name case-sensitively and throws
            // KeyNotFoundException if the root object lacks it.
            using var jsonDocument = JsonDocument.Parse(json);
            var root = jsonDocument.RootElement;
            return JsonSerializer.Deserialize(root.GetProperty(tokenKey), objectType);
        }

        public static T? GetTokenAs<T>(string json, string tokenKey)
        {
            using var jsonDocument = JsonDocument.Parse(json);
            var root = jsonDocument.RootElement;
            var t =  JsonSerializer.Deserialize<T>(root.GetProperty(tokenKey));

            return t;
        }

        public static string GetTokenAsString(string json, string tokenKey)
        {
            using var jsonDocument = JsonDocument.Parse(json);
            var root = jsonDocument.RootElement.GetProperty(tokenKey);
            // Returns null for a JSON null and throws InvalidOperationException for any value that
            // is not a string.
            return root.GetString();
        }
    }
}
