/*
 * Defines the three delivery-sheet types as shared CodNom fields whose code and label are the same
 * word.
 */
namespace ERP.Constants;

/// <summary>Tipo de planilla de entrega (planientrega.tipo).</summary>
public static class TipoPlaniEntrega
{
    public static readonly CodNom Facturacion = new CodNom("Facturacion", "Facturacion");
    public static readonly CodNom Documentacion = new CodNom("Documentacion", "Documentacion");
    public static readonly CodNom Pedidos = new CodNom("Pedidos", "Pedidos");
}
