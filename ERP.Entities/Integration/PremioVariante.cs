/*
 * Pairs a PremioPadre reference with a DetalleCaracteristica list that starts empty.
 */
namespace ERP.Entities.Integration;

public partial class PremioVariante
{
    public List<DetalleCaracteristica> Detalle { get; set; } = new List<DetalleCaracteristica>();
    public PremioPadre PremioPadre { get; set; }
}
