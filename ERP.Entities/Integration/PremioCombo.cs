namespace ERP.Entities.Integration;

public partial class PremioCombo
{
    public Combo Combo { get; set; }
    public List<object> Detalle { get; set; } = new List<object>();
}
