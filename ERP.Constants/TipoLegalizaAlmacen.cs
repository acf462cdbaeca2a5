namespace ERP.Constants;

/// <summary>Tipo de legalización en almacén (documento.legaliza1).</summary>
public static class TipoLegalizaAlmacen
{
    public static readonly CodNom DevolVentaTotal = new CodNom("DevolVentaTotal", "Devol venta total");
    public static readonly CodNom DevolVentaParcial = new CodNom("DevolVentaParcial", "Devol venta parcial");
    public static readonly CodNom ReDespacho = new CodNom("ReDespacho", "Re despacho");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { DevolVentaTotal, DevolVentaParcial, ReDespacho };
}
