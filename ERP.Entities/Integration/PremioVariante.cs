namespace ERP.Entities.Integration;

public partial class PremioVariante
{
    public List<object> Detalle { get; set; }
    public PremioPadre PremioPadre { get; set; }
}
