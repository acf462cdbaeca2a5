namespace ERP.Entities.Integration;

public partial class PremioVariante
{
    public List<object> Detalle { get; set; } = new List<object>();
    public PremioPadre PremioPadre { get; set; }
}
