/*
 * Keeps three third-party classes as read-only CodNom pairs of code and label; only
 * RepresentanteVendedor's label differs, by a space.
 */
namespace ERP.Constants.Legacy;

/// <summary>Clases de tercero del esquema antiguo.</summary>
public static class ClasesTerceroXAntiguoBorreme
{
    public static readonly CodNom Cliente = new CodNom("Cliente", "Cliente");
    public static readonly CodNom Vendedor = new CodNom("Vendedor", "Vendedor");
    public static readonly CodNom RepresentanteVendedor = new CodNom("RepresentanteVendedor", "Representante vendedor");
}
