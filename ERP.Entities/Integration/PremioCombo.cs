/*
 * Pairs one Combo with its DetalleCombo list, which starts empty.
 */
namespace ERP.Entities.Integration;

public partial class PremioCombo
{
    public Combo Combo { get; set; }
    public List<DetalleCombo> Detalle { get; set; } = new List<DetalleCombo>();
}
