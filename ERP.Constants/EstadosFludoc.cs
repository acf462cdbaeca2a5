/*
 * A fixed set of document-flow states, each a CodNom pair of stored code and display name. All of
 * them are gathered into Coleccion in declaration order, and its indexer looks a state up by code.
 * Every code except the last two repeats its field name.
 */
namespace ERP.Constants;

/// <summary>Estados del flujo de documento (documento.estadofludoc).</summary>
public static class EstadosFludoc
{
    /// <summary>
    /// Codes are literal strings, not nameof, so renaming a field leaves its code unchanged.
    /// Editing a literal stops it matching codes already stored in documento.estadofludoc.
    /// </summary>
    public static readonly CodNom SeparacionIniciada = new CodNom("SeparacionIniciada", "Separacion iniciada");
    public static readonly CodNom SeparacionConfirmada = new CodNom("SeparacionConfirmada", "Separacion confirmada");
    public static readonly CodNom ReciboPosfechado = new CodNom("ReciboPosfechado", "Recibo posfechado");
    public static readonly CodNom AprobadoCompleto = new CodNom("AprobadoCompleto", "Aprobado completo");
    public static readonly CodNom RecibidoEnServidor = new CodNom("RecibidoEnServidor", "Recibido en servidor");
    public static readonly CodNom EjecutaAprobacion = new CodNom("EjecutaAprobacion", "Ejecuta aprobacion");
    public static readonly CodNom AprobaComercial = new CodNom("AprobaComercial", "Aproba comercial");
    public static readonly CodNom AprobaCartera = new CodNom("AprobaCartera", "Aproba cartera");
    public static readonly CodNom DocBodegaDual = new CodNom("DocBodegaDual", "Doc bodega dual");
    public static readonly CodNom DevueltoInconformidad = new CodNom("DevueltoInconformidad", "Devuelto inconformidad");
    public static readonly CodNom SinEstado = new CodNom("SinEstado", "Sin estado");
    public static readonly CodNom LegalizacionEnCurso = new CodNom("LegalizacionEnCurso", "Legalizacion en curso");
    public static readonly CodNom Entregado = new CodNom("Entregado", "Entregado");
    public static readonly CodNom PedidoAFactura = new CodNom("PedidoAFactura", "Pedido afactura");
    public static readonly CodNom CotizacionAFactura = new CodNom("CotizacionAFactura", "Cotizacion afactura");
    public static readonly CodNom TrasladoDeInventarioDespachado = new CodNom("TrasladoDeInventarioDespachado", "Traslado de inventario despachado");
    public static readonly CodNom EntradaRecibidaFisica = new CodNom("EntradaRecibidaFisica", "Entrada recibida fisica");
    public static readonly CodNom ReciboInvalidado = new CodNom("ReciboInvalidado", "Recibo invalidado");
    public static readonly CodNom LegalizacionFinalizada = new CodNom("LegalizacionFinalizada", "Legalizacion finalizada");
    public static readonly CodNom EnRutado = new CodNom("EnRutado", "En rutado");
    public static readonly CodNom ReDespacho = new CodNom("ReDespacho", "Re despacho");
    public static readonly CodNom EnviadoAERPExterno = new CodNom("EnviadoAERPExterno", "Enviado aerpexterno");
    /// <summary>
    /// The two Woocommerce values break the pattern: their codes are the lowercase words
    /// "processing" and "completed", not the field names. Any code that writes or compares these
    /// states must use those exact strings.
    /// </summary>
    public static readonly CodNom Woocommerce_Processing = new CodNom("processing", "Woocommerce processing");
    /// <summary>
    /// Coleccion reads every field above it, so a new state must be declared before Coleccion.
    /// Static fields initialize in textual order, and a field declared after it would still be null
    /// when the collection is built.
    /// </summary>
    public static readonly CodNom Woocommerce_Completed = new CodNom("completed", "Woocommerce completed");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { SeparacionIniciada, SeparacionConfirmada, ReciboPosfechado, AprobadoCompleto, RecibidoEnServidor, EjecutaAprobacion, AprobaComercial, AprobaCartera, DocBodegaDual, DevueltoInconformidad, SinEstado, LegalizacionEnCurso, Entregado, PedidoAFactura, CotizacionAFactura, TrasladoDeInventarioDespachado, EntradaRecibidaFisica, ReciboInvalidado, LegalizacionFinalizada, EnRutado, ReDespacho, EnviadoAERPExterno, Woocommerce_Processing, Woocommerce_Completed };
}
