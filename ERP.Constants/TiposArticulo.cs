/*
 * Lists the article types as shared CodNom fields, each pairing a code with a label.
 */
namespace ERP.Constants;

/// <summary>Tipos de artículo (articulo.tipo). "A" (artículo) es el tipo con que las integraciones crean artículos.</summary>
public static class TiposArticulo
{
    public static readonly CodNom Kit = new CodNom("Kit", "Kit");
    public static readonly CodNom Servicio = new CodNom("Servicio", "Servicio");
    /// <summary>
    /// Its code is the single letter "A", not the member name, so lookups by code must compare
    /// against that letter; every other code here repeats its member name.
    /// </summary>
    public static readonly CodNom Articulo = new CodNom("A", "Articulo");
    public static readonly CodNom CuentaBancaria = new CodNom("CuentaBancaria", "Cuenta bancaria");
    public static readonly CodNom PorcentajeDescuento = new CodNom("PorcentajeDescuento", "Porcentaje descuento");
    public static readonly CodNom BonoSodexo = new CodNom("BonoSodexo", "Bono sodexo");
    public static readonly CodNom TiempoAire = new CodNom("TiempoAire", "Tiempo aire");
    public static readonly CodNom Bono = new CodNom("Bono", "Bono");
    public static readonly CodNom KitProduccion = new CodNom("KitProduccion", "Kit produccion");
    /// <summary>
    /// The label keeps "noinventariable" as one word, as in the member name.
    /// </summary>
    public static readonly CodNom ArticuloNoinventariable = new CodNom("ArticuloNoinventariable", "Articulo noinventariable");
}
