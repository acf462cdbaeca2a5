namespace ERP.Constants;

public static class ClasesComprobante
{
    public static readonly CodNom FacturaServiciosMensuales = new CodNom("FacturaServiciosMensuales", "Factura servicios mensuales");
    public static readonly CodNom RemisionParaDespachoPedidoVenta = new CodNom("RemisionParaDespachoPedidoVenta", "Remision para despacho pedido venta");
    public static readonly CodNom DevolucionDeRemisionParaDespacho = new CodNom("DevolucionDeRemisionParaDespacho", "Devolucion de remision para despacho");
    public static readonly CodNom FacturaDeVenta = new CodNom("FacturaDeVenta", "Factura de venta");
    public static readonly CodNom NotaDebitoVenta = new CodNom("NotaDebitoVenta", "Nota debito venta");
    public static readonly CodNom DevolucionesEnVenta = new CodNom("DevolucionesEnVenta", "Devoluciones en venta");
    public static readonly CodNom FacturaPOS = new CodNom("FacturaPOS", "Factura pos");
    public static readonly CodNom DevolucionEnVentaPOS = new CodNom("DevolucionEnVentaPOS", "Devolucion en venta pos");
    public static readonly CodNom Pedido = new CodNom("Pedido", "Pedido");
    public static readonly CodNom GrupoVentas = new CodNom("GrupoVentas", "Grupo ventas");
    public static readonly CodNom Remision = new CodNom("Remision", "Remision");
    public static readonly CodNom Cotizacion = new CodNom("Cotizacion", "Cotizacion");
    public static readonly CodNom ReciboDeCaja = new CodNom("ReciboDeCaja", "Recibo de caja");
    public static readonly CodNom TrasladoEntreBodegas = new CodNom("TrasladoEntreBodegas", "Traslado entre bodegas");
    public static readonly CodNom CotizacionPOS = new CodNom("CotizacionPOS", "Cotizacion pos");
    public static readonly CodNom PedidoPOS = new CodNom("PedidoPOS", "Pedido pos");
    public static readonly CodNom GrupoDevolucionesVenta = new CodNom("GrupoDevolucionesVenta", "Grupo devoluciones venta");
    public static readonly CodNom ExportVentaBienes = new CodNom("ExportVentaBienes", "Export venta bienes");
    public static readonly CodNom ApoyoPlanillaRecepcionBienesServicios = new CodNom("ApoyoPlanillaRecepcionBienesServicios", "Apoyo planilla recepcion bienes servicios");
    public static readonly CodNom Compras = new CodNom("Compras", "Compras");
    public static readonly CodNom DevolucionEnCompra = new CodNom("DevolucionEnCompra", "Devolucion en compra");
    public static readonly CodNom GrupoPedidosVenta = new CodNom("GrupoPedidosVenta", "Grupo pedidos venta");
    public static readonly CodNom NotaCreditoCausacionCxP = new CodNom("NotaCreditoCausacionCxP", "Nota credito causacion cx p");
    public static readonly CodNom Abono = new CodNom("Abono", "Abono");
    public static readonly CodNom Nomina = new CodNom("Nomina", "Nomina");
    public static readonly CodNom RemisionRecepcionOrdenDeCompra = new CodNom("RemisionRecepcionOrdenDeCompra", "Remision recepcion orden de compra");
    public static readonly CodNom OrdenDeCompra = new CodNom("OrdenDeCompra", "Orden de compra");
    public static readonly CodNom SolicitudDeTrasladoDeInventario = new CodNom("SolicitudDeTrasladoDeInventario", "Solicitud de traslado de inventario");
    public static readonly CodNom NotaNiveladoraCostos = new CodNom("NotaNiveladoraCostos", "Nota niveladora costos");
    public static readonly CodNom AbastecimientoInterad = new CodNom("AbastecimientoInterad", "Abastecimiento interad");
    public static readonly CodNom NotaDeInventarios = new CodNom("NotaDeInventarios", "Nota de inventarios");
    public static readonly CodNom SaldosIniciales = new CodNom("SaldosIniciales", "Saldos iniciales");
    public static readonly CodNom NotaDeInventariosRecosteable = new CodNom("NotaDeInventariosRecosteable", "Nota de inventarios recosteable");
    public static readonly CodNom NotaDeEntradaProduccion = new CodNom("NotaDeEntradaProduccion", "Nota de entrada produccion");
    public static readonly CodNom ComprobanteDeEgreso = new CodNom("ComprobanteDeEgreso", "Comprobante de egreso");
    public static readonly CodNom NotaDebitoCausacionCxC = new CodNom("NotaDebitoCausacionCxC", "Nota debito causacion cx c");
    public static readonly CodNom SalidaDeInventarios = new CodNom("SalidaDeInventarios", "Salida de inventarios");
    public static readonly CodNom DevolAbastecimientoInterad = new CodNom("DevolAbastecimientoInterad", "Devol abastecimiento interad");
    public static readonly CodNom NotaDeContabilidad = new CodNom("NotaDeContabilidad", "Nota de contabilidad");
    public static readonly CodNom Acta = new CodNom("Acta", "Acta");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { FacturaServiciosMensuales, RemisionParaDespachoPedidoVenta, DevolucionDeRemisionParaDespacho, FacturaDeVenta, NotaDebitoVenta, DevolucionesEnVenta, FacturaPOS, DevolucionEnVentaPOS, Pedido, GrupoVentas, Remision, Cotizacion, ReciboDeCaja, TrasladoEntreBodegas, CotizacionPOS, PedidoPOS, GrupoDevolucionesVenta, ExportVentaBienes, ApoyoPlanillaRecepcionBienesServicios, Compras, DevolucionEnCompra, GrupoPedidosVenta, NotaCreditoCausacionCxP, Abono, Nomina, RemisionRecepcionOrdenDeCompra, OrdenDeCompra, SolicitudDeTrasladoDeInventario, NotaNiveladoraCostos, AbastecimientoInterad, NotaDeInventarios, SaldosIniciales, NotaDeInventariosRecosteable, NotaDeEntradaProduccion, ComprobanteDeEgreso, NotaDebitoCausacionCxC, SalidaDeInventarios, DevolAbastecimientoInterad, NotaDeContabilidad, Acta };
}
