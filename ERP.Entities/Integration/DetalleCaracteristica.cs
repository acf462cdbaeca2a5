/*
 * Plain property bag for one attribute detail, with string identifiers, a short attribute type, a
 * short sequence number and a Vigente flag, and no logic.
 */
namespace ERP.Entities.Integration;

public partial class DetalleCaracteristica
{
    public string articuloID { get; set; }
    public string CodExterno { get; set; }
    public string Detalle { get; set; }
    public string IDCaracteristica { get; set; }
    public string IDPremio { get; set; }
    public string IDPremioHomologo { get; set; }
    /// <summary>
    /// Declared short, so values must fit between -32768 and 32767.
    /// </summary>
    public short IDtipoatributo { get; set; }
    public short Secuencial { get; set; }
    public string TipoAtributo { get; set; }
    public string ValorTexto { get; set; }
    public bool Vigente { get; set; }
}
