/*
 * Defines one article service type, Compra, whose code and display name are both "Compra".
 */
namespace ERP.Constants;

public static class TiposServicioArt
{
    public static readonly CodNom Compra = new CodNom("Compra", "Compra");
}
