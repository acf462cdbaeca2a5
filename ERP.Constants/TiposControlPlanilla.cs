/*
 * Defines two sheet-control types, warehouse and cash legalization, as shared CodNom fields.
 */
namespace ERP.Constants;

public static class TiposControlPlanilla
{
    public static readonly CodNom LegalizacionAlmacen = new CodNom("LegalizacionAlmacen", "Legalizacion almacen");
    public static readonly CodNom LegalizacionCaja = new CodNom("LegalizacionCaja", "Legalizacion caja");
}
