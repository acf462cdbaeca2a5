/*
 * Turns objects into XML strings and back with XmlSerializer, reusing one serializer per type from
 * a locked cache. The Serialize overloads take the type statically from T, from obj.GetType() at
 * runtime, or as an explicit argument, and can leave out the default xsi and xsd namespace
 * declarations. Deserialize reads through an XmlReader that ignores DTDs and resolves nothing
 * external.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Fennetix.Common.Serialization
{
    public static class XmlSerialization
    {
        /// <summary>
        /// Serializers are built once per type and kept; access is synchronized between
        /// threads.
        /// </summary>
        private static Dictionary<Type, XmlSerializer> Serializadores = new Dictionary<Type, XmlSerializer>();

        public static XmlSerializer GetSerializer(Type t)
        {
            // The lock covers the lookup, the creation and the return. Two threads asking for a
            // new type therefore get the same instance, and Add never meets a duplicate key.
            lock (Serializadores) {
                if (!Serializadores.ContainsKey(t)) {
                    Serializadores.Add(t, new XmlSerializer(t));
                }
                return Serializadores[t];
            }
        }

        private static XmlSerializerNamespaces _BlankNamespace;
        private static XmlSerializerNamespaces BlankNamespace
        {
            get {
                // Mapping the empty prefix to the empty namespace makes XmlSerializer leave the
                // xmlns:xsi and xmlns:xsd attributes off the root element.
                if (_BlankNamespace == null) {
                    _BlankNamespace = new XmlSerializerNamespaces();
                    _BlankNamespace.Add("", "");
                }
                return _BlankNamespace;
            }
        }

        /// <summary>
        /// Serializes using the static type T, while Serialize(object) uses the runtime type and
        /// throws NullReferenceException from GetType when obj is null.
        /// </summary>
        public static string Serialize<T>(T obj, bool excludeDefaultNamespaces = false)
        {
            XmlSerializer serializer = GetSerializer(typeof(T));
            using (StringWriter textWriter = new StringWriter()) {
                // Para serilazar sin el ns por defecto
                if (excludeDefaultNamespaces)
                    serializer.Serialize(textWriter, obj, BlankNamespace);
                else
                    serializer.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static string Serialize(object obj, bool excludeDefaultNamespaces = false)
        {
            return Serialize(obj, obj.GetType(), excludeDefaultNamespaces);
        }

        public static string Serialize(object obj, Type serializeAs, bool excludeDefaultNamespaces = false)
        {
            XmlSerializer serializer = GetSerializer(serializeAs);
            using (StringWriter textWriter = new StringWriter()) {
                // Para serilazar sin el ns por defecto
                if (excludeDefaultNamespaces)
                    serializer.Serialize(textWriter, obj, BlankNamespace);
                else
                    serializer.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static object Deserialize(string str, Type deserializeAs)
        {
            XmlSerializer serializer = GetSerializer(deserializeAs);
            using (StringReader textReader = new StringReader(str))
            using (XmlReader xmlReader = XmlReader.Create(textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) {
                return serializer.Deserialize(xmlReader);
            }
        }

        public static T Deserialize<T>(string str)
        {
            return (T)Deserialize(str, typeof(T));
        }
    }
}
