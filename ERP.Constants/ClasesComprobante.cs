/*
 * Builds the fixed catalogue of voucher classes as static ClaseComprobante instances, each holding
 * a stored code, a display name, a ClaseComprobanteEnum value and three processing flags. The
 * instances are then gathered into Coleccion, whose Add rejects repeated codes, and into three
 * string arrays of codes for sales, sales returns and sales orders. A class is found by its code
 * through the Coleccion indexer. Several classes share one enumeration value, so only the code
 * tells them apart.
 */
namespace ERP.Constants;

/// <summary>
/// Clases de comprobante (tipodoc.clasedoc). Código: la clase guardada en tipodoc.clasedoc ("FV", "FP", "FS", "PE",
/// "DV", "DP", "ND", "SI", "FC" y "RC" son los que usan las consultas de las partes; las demás clases llevan su nombre).
/// Inventariable: el documento mueve inventario; Contabilizable: genera asiento; InventCosteableAutomatico: el costo
/// de sus movimientos lo calcula el costeo al promedio (salidas, ventas y sus devoluciones, traslados y abastecimientos,
/// notas recosteables, entradas de producción); las entradas que traen su costo (compras, notas de inventario, saldos
/// iniciales, notas niveladoras) no lo son: fijan el costo y disparan el recosteo de los movimientos costeables
/// posteriores (021 Costeo, ProcessDocument, ProcessPurchaseInvoice).
/// </summary>
public static class ClasesComprobante
{
    /// <summary>
    /// FS and every other class with Inventariable false also have InventCosteableAutomatico false;
    /// in this table no class is costeable without being inventariable, and every inventariable
    /// class is also contabilizable.
    /// </summary>
    public static readonly ClaseComprobante FacturaServiciosMensuales = new ClaseComprobante("FS", "Factura de servicios mensuales", ClaseComprobanteEnum.FacturaServiciosPrecinc, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    /// <summary>
    /// Apart from the ten two-letter codes, each code is the field name written as a literal
    /// string. Renaming the field therefore leaves the stored code unchanged, while editing the
    /// literal changes it.
    /// </summary>
    public static readonly ClaseComprobante RemisionParaDespachoPedidoVenta = new ClaseComprobante("RemisionParaDespachoPedidoVenta", "Remisión para despacho de pedido de venta", ClaseComprobanteEnum.RemisionPorVentaRealizada, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    /// <summary>
    /// Shares DevolucionEnVentaRechazoMercancia with DV and DP and is listed in
    /// GrupoDevolucionesVenta, while RemisionParaDespachoPedidoVenta above belongs to none of the
    /// three code groups.
    /// </summary>
    public static readonly ClaseComprobante DevolucionDeRemisionParaDespacho = new ClaseComprobante("DevolucionDeRemisionParaDespacho", "Devolución de remisión para despacho", ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    /// <summary>
    /// FV, FP and ExportVentaBienes carry FacturaVenta with identical flags and differ only by code
    /// and name; all three codes are in GrupoVentas, together with FS and ND.
    /// </summary>
    public static readonly ClaseComprobante FacturaDeVenta = new ClaseComprobante("FV", "Factura de venta", ClaseComprobanteEnum.FacturaVenta, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    /// <summary>
    /// Same enumeration and flags as NotaDebitoCausacionCxC but a different code; only ND is part
    /// of GrupoVentas.
    /// </summary>
    public static readonly ClaseComprobante NotaDebitoVenta = new ClaseComprobante("ND", "Nota débito de venta", ClaseComprobanteEnum.NotaDebitoCausacionCxC, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante DevolucionesEnVenta = new ClaseComprobante("DV", "Devoluciones en venta", ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante FacturaPOS = new ClaseComprobante("FP", "Factura POS", ClaseComprobanteEnum.FacturaVenta, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante DevolucionEnVentaPOS = new ClaseComprobante("DP", "Devolución en venta POS", ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    /// <summary>
    /// PE and PedidoPOS make up GrupoPedidosVenta; with all three flags false, like the quotations
    /// and Acta, they neither move stock nor post an entry.
    /// </summary>
    public static readonly ClaseComprobante Pedido = new ClaseComprobante("PE", "Pedido", ClaseComprobanteEnum.Ventas, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante Remision = new ClaseComprobante("Remision", "Remisión", ClaseComprobanteEnum.RemisionMercanciaEntregadaACliente, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante Cotizacion = new ClaseComprobante("Cotizacion", "Cotización", ClaseComprobanteEnum.Cotizacion, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante ReciboDeCaja = new ClaseComprobante("RC", "Recibo de caja", ClaseComprobanteEnum.ReciboDeCaja, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante TrasladoEntreBodegas = new ClaseComprobante("TrasladoEntreBodegas", "Traslado entre bodegas", ClaseComprobanteEnum.TrasladoDeBodega, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante CotizacionPOS = new ClaseComprobante("CotizacionPOS", "Cotización POS", ClaseComprobanteEnum.Cotizacion, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante PedidoPOS = new ClaseComprobante("PedidoPOS", "Pedido POS", ClaseComprobanteEnum.Ventas, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante ExportVentaBienes = new ClaseComprobante("ExportVentaBienes", "Exportación, venta de bienes", ClaseComprobanteEnum.FacturaVenta, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante ApoyoPlanillaRecepcionBienesServicios = new ClaseComprobante("ApoyoPlanillaRecepcionBienesServicios", "Apoyo planilla de recepción de bienes y servicios", ClaseComprobanteEnum.RemisionRecepcion, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    /// <summary>
    /// Purchases move stock and post an entry but are kept out of average costing, whereas
    /// DevolucionEnCompra, the purchase return, is costed automatically.
    /// </summary>
    public static readonly ClaseComprobante Compras = new ClaseComprobante("FC", "Compras", ClaseComprobanteEnum.Compras, inventariable: true, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante DevolucionEnCompra = new ClaseComprobante("DevolucionEnCompra", "Devolución en compra", ClaseComprobanteEnum.DevolucionEnCompra, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante NotaCreditoCausacionCxP = new ClaseComprobante("NotaCreditoCausacionCxP", "Nota crédito causación CxP", ClaseComprobanteEnum.NotaCreditoCausacionCxP, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante Abono = new ClaseComprobante("Abono", "Abono", ClaseComprobanteEnum.RecibosParciales, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante Nomina = new ClaseComprobante("Nomina", "Nómina", ClaseComprobanteEnum.Nomina, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    /// <summary>
    /// Same flag combination as Compras (inventariable and contabilizable, not costeable), so its
    /// movements keep the cost the document brings.
    /// </summary>
    public static readonly ClaseComprobante RemisionRecepcionOrdenDeCompra = new ClaseComprobante("RemisionRecepcionOrdenDeCompra", "Remisión de recepción de orden de compra", ClaseComprobanteEnum.RemisionRecepcionOrdenDeCompra, inventariable: true, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante OrdenDeCompra = new ClaseComprobante("OrdenDeCompra", "Orden de compra", ClaseComprobanteEnum.CompraOEntradaDeMercancia, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante SolicitudDeTrasladoDeInventario = new ClaseComprobante("SolicitudDeTrasladoDeInventario", "Solicitud de traslado de inventario", ClaseComprobanteEnum.TrasladoDeBodega, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);
    /// <summary>
    /// NotaNiveladoraCostos, NotaDeInventarios and NotaDeInventariosRecosteable share
    /// AjusteDeInventarios; only InventCosteableAutomatico separates the recosteable variant from
    /// the other two.
    /// </summary>
    public static readonly ClaseComprobante NotaNiveladoraCostos = new ClaseComprobante("NotaNiveladoraCostos", "Nota niveladora de costos", ClaseComprobanteEnum.AjusteDeInventarios, inventariable: true, contabilizable: true, inventCosteableAutomatico: false);
    /// <summary>
    /// AbastecimientoInterad and DevolAbastecimientoInterad share TrasladoDeBodega with
    /// TrasladoEntreBodegas and are all costeable, while SolicitudDeTrasladoDeInventario, also
    /// TrasladoDeBodega, has every flag false.
    /// </summary>
    public static readonly ClaseComprobante AbastecimientoInterad = new ClaseComprobante("AbastecimientoInterad", "Abastecimiento entre áreas de datos", ClaseComprobanteEnum.TrasladoDeBodega, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante NotaDeInventarios = new ClaseComprobante("NotaDeInventarios", "Nota de inventarios", ClaseComprobanteEnum.AjusteDeInventarios, inventariable: true, contabilizable: true, inventCosteableAutomatico: false);
    /// <summary>
    /// SI carries NotasEspeciales, like NotaDeContabilidad and Acta, yet it is the only one of the
    /// three that moves inventory.
    /// </summary>
    public static readonly ClaseComprobante SaldosIniciales = new ClaseComprobante("SI", "Saldos iniciales", ClaseComprobanteEnum.NotasEspeciales, inventariable: true, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante NotaDeInventariosRecosteable = new ClaseComprobante("NotaDeInventariosRecosteable", "Nota de inventarios recosteable", ClaseComprobanteEnum.AjusteDeInventarios, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante NotaDeEntradaProduccion = new ClaseComprobante("NotaDeEntradaProduccion", "Nota de entrada de producción", ClaseComprobanteEnum.EntradaPorProduccion, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante ComprobanteDeEgreso = new ClaseComprobante("ComprobanteDeEgreso", "Comprobante de egreso", ClaseComprobanteEnum.ComprobanteDeEgreso, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante NotaDebitoCausacionCxC = new ClaseComprobante("NotaDebitoCausacionCxC", "Nota débito causación CxC", ClaseComprobanteEnum.NotaDebitoCausacionCxC, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    public static readonly ClaseComprobante SalidaDeInventarios = new ClaseComprobante("SalidaDeInventarios", "Salida de inventarios", ClaseComprobanteEnum.SalidaDeInventarios, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante DevolAbastecimientoInterad = new ClaseComprobante("DevolAbastecimientoInterad", "Devolución de abastecimiento entre áreas de datos", ClaseComprobanteEnum.TrasladoDeBodega, inventariable: true, contabilizable: true, inventCosteableAutomatico: true);
    public static readonly ClaseComprobante NotaDeContabilidad = new ClaseComprobante("NotaDeContabilidad", "Nota de contabilidad", ClaseComprobanteEnum.NotasEspeciales, inventariable: false, contabilizable: true, inventCosteableAutomatico: false);
    /// <summary>
    /// New classes must be declared above Coleccion and the group arrays. Static fields initialize
    /// in textual order, so a field declared below them would still be null when they read it, and
    /// that read would throw TypeInitializationException.
    /// </summary>
    public static readonly ClaseComprobante Acta = new ClaseComprobante("Acta", "Acta", ClaseComprobanteEnum.NotasEspeciales, inventariable: false, contabilizable: false, inventCosteableAutomatico: false);

    /// <summary>Todas las clases, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly ClaseComprobanteCollec Coleccion = new ClaseComprobanteCollec { FacturaServiciosMensuales, RemisionParaDespachoPedidoVenta, DevolucionDeRemisionParaDespacho, FacturaDeVenta, NotaDebitoVenta, DevolucionesEnVenta, FacturaPOS, DevolucionEnVentaPOS, Pedido, Remision, Cotizacion, ReciboDeCaja, TrasladoEntreBodegas, CotizacionPOS, PedidoPOS, ExportVentaBienes, ApoyoPlanillaRecepcionBienesServicios, Compras, DevolucionEnCompra, NotaCreditoCausacionCxP, Abono, Nomina, RemisionRecepcionOrdenDeCompra, OrdenDeCompra, SolicitudDeTrasladoDeInventario, NotaNiveladoraCostos, AbastecimientoInterad, NotaDeInventarios, SaldosIniciales, NotaDeInventariosRecosteable, NotaDeEntradaProduccion, ComprobanteDeEgreso, NotaDebitoCausacionCxC, SalidaDeInventarios, DevolAbastecimientoInterad, NotaDeContabilidad, Acta };

    /// <summary>Códigos de las clases de venta (facturas y nota débito de venta).</summary>
    public static readonly string[] GrupoVentas = { FacturaDeVenta.Codigo, FacturaPOS.Codigo, FacturaServiciosMensuales.Codigo, ExportVentaBienes.Codigo, NotaDebitoVenta.Codigo };

    /// <summary>Códigos de las clases de devolución de venta.</summary>
    public static readonly string[] GrupoDevolucionesVenta = { DevolucionesEnVenta.Codigo, DevolucionEnVentaPOS.Codigo, DevolucionDeRemisionParaDespacho.Codigo };

    /// <summary>Códigos de las clases de pedido de venta.</summary>
    public static readonly string[] GrupoPedidosVenta = { Pedido.Codigo, PedidoPOS.Codigo };
}

/// <summary>Una clase de comprobante: código y nombre, su enumeración y cómo se procesa.</summary>
public class ClaseComprobante : CodNom
{
    /// <summary>
    /// Only stores its arguments. Nothing here enforces that a costeable class is inventariable, so
    /// that consistency depends on the table entries above.
    /// </summary>
    public ClaseComprobante(string codigo, string nombre, ClaseComprobanteEnum enumeracion, bool inventariable, bool contabilizable, bool inventCosteableAutomatico)
        : base(codigo, nombre)
    {
        Enumeracion = enumeracion;
        Inventariable = inventariable;
        Contabilizable = contabilizable;
        InventCosteableAutomatico = inventCosteableAutomatico;
    }

    /// <summary>
    /// Many codes map to one value (FV, FP and ExportVentaBienes all give FacturaVenta), so this
    /// value cannot lead back to a single class.
    /// </summary>
    public ClaseComprobanteEnum Enumeracion { get; }

    /// <summary>
    /// These get-only properties are set once in the constructor, so each static instance keeps its
    /// flags for the life of the process.
    /// </summary>
    public bool Inventariable { get; }

    public bool Contabilizable { get; }

    public bool InventCosteableAutomatico { get; }
}

/// <summary>Colección de clases de comprobante; el indexador busca por código y devuelve null si no existe.</summary>
public class ClaseComprobanteCollec : List<ClaseComprobante>
{
    /// <summary>
    /// Hides List.Add, and Coleccion's collection initializer binds to this method, so a repeated
    /// code there throws ArgumentException during static initialization. Calls made through a
    /// List&lt;ClaseComprobante&gt; or IList reference, and AddRange or Insert, go straight to the
    /// base list and skip this check.
    /// </summary>
    public new void Add(ClaseComprobante item)
    {
        // Linear scan with string ==, which is ordinal and case-sensitive, so "FV" and "fv" count
        // as different codes. Filling Coleccion's 37 entries takes 0+1+…+36 = 666 comparisons.
        if (this.Any(c => c.Codigo == item.Codigo))
        {
            throw new ArgumentException("Ya existe una clase de comprobante con el mismo código en esta colección", nameof(item));
        }
        // Reached only when no entry has this code yet, so entries stay in the order they were
        // added.
        base.Add(item);
    }

    /// <summary>
    /// Returns the entry whose code matches exactly, or null for an unknown or differently cased
    /// code such as "fv", so callers must check for null. Since Add blocks duplicates, the first
    /// match is the only one.
    /// </summary>
    public ClaseComprobante this[string codigo] => this.FirstOrDefault(c => c.Codigo == codigo);
}
