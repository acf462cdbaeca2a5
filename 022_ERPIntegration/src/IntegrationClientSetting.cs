/*
 * Holds the servidor, basedatos, usuario and clave strings mapped from an XML configuracion root
 * element.
 */
namespace ERP.Integration;

using System.Xml.Serialization;

[XmlRoot(ElementName = "configuracion")]
public class IntegrationClientSetting
{
    public string servidor { get; set; }
    public string basedatos { get; set; }
    public string usuario { get; set; }
    public string clave { get; set; }
}
