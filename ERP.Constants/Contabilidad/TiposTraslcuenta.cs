/*
 * A single CodNom value, General, whose code and name coincide.
 */
namespace ERP.Constants.Contabilidad;

public static class TiposTraslcuenta
{
    public static readonly CodNom General = new CodNom("General", "General");
}
