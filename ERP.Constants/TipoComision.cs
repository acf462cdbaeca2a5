/*
 * Defines one commission type, Recaudo, as a shared CodNom instance.
 */
namespace ERP.Constants;

public static class TipoComision
{
    public static readonly CodNom Recaudo = new CodNom("Recaudo", "Recaudo");
}
