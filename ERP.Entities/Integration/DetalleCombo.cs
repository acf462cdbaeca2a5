/*
 * Plain data holder for one combo line, with a decimal quantity, identifiers, a description and a
 * short sequence number.
 */
namespace ERP.Entities.Integration;

public partial class DetalleCombo
{
    public decimal cantidad { get; set; }
    public string Descripcion { get; set; }
    public string IDPremio { get; set; }
    public int IDPremioCombo { get; set; }
    public short Secuencial { get; set; }
    public string TasaParticipacion { get; set; }
}
