/*
 * Defines a single distribution mode, Autoventa, as a shared CodNom.
 */
namespace ERP.Constants;

/// <summary>Modalidad de distribución.</summary>
public static class Modaldistribucion
{
    public static readonly CodNom Autoventa = new CodNom("Autoventa", "Autoventa");
}
