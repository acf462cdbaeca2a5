using System;
using System.Xml.Linq;

namespace Fennetix.Common.Core
{
    /// <summary>
    /// The names 017 (GlobalPlatform, MenuView) and 019 (DbCreatorUsingScripts) call; they are the
    /// same reads as GetDocumentAsXML and GetDocumentAsString.
    /// </summary>
    public static partial class ResourceHelper
    {
        public static XDocument GetXMLDocument(string docName, Type typeInAssembly = null) => GetDocumentAsXML(docName, typeInAssembly);

        public static string GetTextDocument(string docName, Type typeInAssembly = null) => GetDocumentAsString(docName, typeInAssembly);
    }
}
