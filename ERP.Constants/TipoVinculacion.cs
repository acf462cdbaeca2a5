/*
 * Defines the two contract-term kinds, fixed and indefinite, as shared CodNom fields.
 */
namespace ERP.Constants;

/// <summary>Tipo de vinculación del contrato.</summary>
public static class TipoVinculacion
{
    public static readonly CodNom TerminoFijo = new CodNom("TerminoFijo", "Termino fijo");
    public static readonly CodNom TerminoIndefinido = new CodNom("TerminoIndefinido", "Termino indefinido");
}
