namespace ERP.Constants;

/// <summary>Subclases de comprobante (tipodoc.subtipodoc).</summary>
public static class SubClasesComprobante
{
    public static readonly CodNom DC_DevolucionEnCompraNotaDebitoDescuento = new CodNom("DC_DevolucionEnCompraNotaDebitoDescuento", "Dc devolucion en compra nota debito descuento");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { DC_DevolucionEnCompraNotaDebitoDescuento };
}
