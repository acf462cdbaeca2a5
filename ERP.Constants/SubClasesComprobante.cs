namespace ERP.Constants;

/// <summary>Subclases de comprobante (tipodoc.subtipodoc): ninguna (subtipodoc vacío o nulo), la nota débito por descuento de la devolución en compra y los subtipos de nómina.</summary>
public static class SubClasesComprobante
{
    public static readonly CodNom Ninguna = new CodNom("", "Ninguna");
    public static readonly CodNom DC_DevolucionEnCompraNotaDebitoDescuento = new CodNom("DC_DevolucionEnCompraNotaDebitoDescuento", "Dc devolucion en compra nota debito descuento");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código (nulo es Ninguna).</summary>
    public static readonly SubClaseCollec Coleccion = new SubClaseCollec { Ninguna, DC_DevolucionEnCompraNotaDebitoDescuento, SubTiposNomina.LiquidacionFinal, SubTiposNomina.LiquidacionPeriodica,
        SubTiposNomina.LiquidacionPrimas, SubTiposNomina.LiquidacionVacaciones, SubTiposNomina.RetroactivoNomina, SubTiposNomina.ConsolidarPrestaciones,
        SubTiposNomina.NominaIndividualEActualizacionR, SubTiposNomina.NominaIndividualEActualizacionE };

    /// <summary>Colección de subclases: un tipo de documento sin subtipodoc tiene la subclase Ninguna.</summary>
    public class SubClaseCollec : CodNomCollec
    {
        public new CodNom this[string codigo] => base[codigo ?? ""];
    }
}
