using System;
using System.IO;
using System.Xml.Linq;

namespace Fennetix.Common.Core
{
    public static partial class ResourceHelper
    {
        /// <summary>
        /// Resource names are the full manifest names, usually the default namespace plus the
        /// folder path plus the file name. By default they are looked up in this library's
        /// assembly.
        /// </summary>
        public static XDocument GetDocumentAsXML(string docName, Type typeInAssembly = null)
        {
            typeInAssembly = typeInAssembly ?? typeof(ResourceHelper);

            // GetManifestResourceStream returns null for an unknown name, and the StreamReader
            // constructor then throws ArgumentNullException.
            using (Stream res = typeInAssembly.Assembly.GetManifestResourceStream(docName))
            {
                using (StreamReader reader = new StreamReader(res))
                {
                    return XDocument.Load(reader);
                }
            }
        }

        /// <summary>
        /// Reads the whole resource as text, with StreamReader detecting the encoding from a BOM
        /// and falling back to UTF-8.
        /// </summary>
        public static string GetDocumentAsString(string docName, Type typeInAssembly = null)
        {
            typeInAssembly = typeInAssembly ?? typeof(ResourceHelper);

            using (Stream res = typeInAssembly.Assembly.GetManifestResourceStream(docName))
            {
                using (StreamReader reader = new StreamReader(res))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        ///  Obtiene un recurso embebido del ensamblado del tipo indicado.
        ///  Lanza una excepción si el recurso no existe.
        /// </summary>
        /// <param name="resName"></param>
        /// <param name="typeInAssembly">Por default se carga el propio tipo de ASM de ResourceHelper (El de fennetix.Common)</param>
        /// <returns></returns>
        public static Stream GetResourceStream(string resName, Type typeInAssembly = null)
        {
            typeInAssembly = typeInAssembly ?? typeof(ResourceHelper);
            // The caller owns the returned stream and must dispose it.
            var stream = typeInAssembly.Assembly.GetManifestResourceStream(resName);

            if (stream == null)
                throw new ArgumentException("Resource '" + resName + "' not found in assembly '" + typeInAssembly.Assembly.FullName + "'");
            return stream;
        }
    }

}
