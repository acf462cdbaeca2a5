/*
 * Holds the delivery-sheet states as shared read-only CodNom instances created on first use, each
 * passing the member name as its code and, for the two legalization states, a spaced label.
 */
namespace ERP.Constants;

/// <summary>Estados de la planilla de entrega (planientrega.estado).</summary>
public static class EstadosPlaniEntrega
{
    public static readonly CodNom Cerrada = new CodNom("Cerrada", "Cerrada");
    public static readonly CodNom Abierta = new CodNom("Abierta", "Abierta");
    public static readonly CodNom Anulada = new CodNom("Anulada", "Anulada");
    public static readonly CodNom LegalizaAlmacen = new CodNom("LegalizaAlmacen", "Legaliza almacen");
    public static readonly CodNom LegalizadaCaja = new CodNom("LegalizadaCaja", "Legalizada caja");
}
