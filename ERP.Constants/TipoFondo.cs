/*
 * Defines the three employee fund types as shared CodNom fields whose code and label are the same
 * string.
 */
namespace ERP.Constants;

/// <summary>Tipo de fondo del empleado (fondoempleado.tipo).</summary>
public static class TipoFondo
{
    public static readonly CodNom Pension = new CodNom("Pension", "Pension");
    public static readonly CodNom Salud = new CodNom("Salud", "Salud");
    public static readonly CodNom Caja = new CodNom("Caja", "Caja");
}
