namespace ERP.Constants;

/// <summary>Costo base del cálculo de precios (modelopre.tipocostobase).</summary>
public static class TipoCostBaseCalcPrecio
{
    public static readonly CodNom ListaDePrecios = new CodNom("ListaDePrecios", "Lista de precios");
    public static readonly CodNom UltCostCompraNeto = new CodNom("UltCostCompraNeto", "Ult cost compra neto");
    public static readonly CodNom CostoPromedio = new CodNom("CostoPromedio", "Costo promedio");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { ListaDePrecios, UltCostCompraNeto, CostoPromedio };
}
