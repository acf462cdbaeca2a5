/*
 * Lists the promotion types as shared CodNom fields; only TopeDtoManual has a label that differs
 * from its code, being split into lowercase words.
 */
namespace ERP.Constants;

/// <summary>Tipo de promoción (promocion.tipo).</summary>
public static class TipoPromocion
{
    public static readonly CodNom TopeDtoManual = new CodNom("TopeDtoManual", "Tope dto manual");
    public static readonly CodNom Descuentos = new CodNom("Descuentos", "Descuentos");
    public static readonly CodNom Especie = new CodNom("Especie", "Especie");
    public static readonly CodNom Puntos = new CodNom("Puntos", "Puntos");
    public static readonly CodNom Sorteos = new CodNom("Sorteos", "Sorteos");
}
