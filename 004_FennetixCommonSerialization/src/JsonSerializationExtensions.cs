namespace Fennetix.Common.Serialization
{
    /// <summary>JSON text read as an object, called on the text itself (a setting's value, for example).</summary>
    public static class JsonSerializationExtensions
    {
        public static T Deserialize<T>(this string str) => JsonSerialization.Deserialize<T>(str);
    }
}
