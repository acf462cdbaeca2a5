/*
 * Lists the operation kinds written to the audit log as shared CodNom fields, each created once
 * when the class is first used. Every code repeats its member name exactly, and the label is that
 * name split into lowercase words. Entries cover document lifecycle steps, approvals, master-data
 * changes for third parties, articles and document types, period locks and integrations.
 */
namespace ERP.Constants;

/// <summary>Operaciones del registro de auditoría (logtran.tipooper).</summary>
public static class TipoOperacionLog
{
    public static readonly CodNom Proceso = new CodNom("Proceso", "Proceso");
    public static readonly CodNom Creacion = new CodNom("Creacion", "Creacion");
    public static readonly CodNom Modificacion = new CodNom("Modificacion", "Modificacion");
    public static readonly CodNom ReclasificacionEnMovimientos = new CodNom("ReclasificacionEnMovimientos", "Reclasificacion en movimientos");
    public static readonly CodNom Eliminacion = new CodNom("Eliminacion", "Eliminacion");
    public static readonly CodNom DuplicarDocumento = new CodNom("DuplicarDocumento", "Duplicar documento");
    public static readonly CodNom RenumerarDocumento = new CodNom("RenumerarDocumento", "Renumerar documento");
    /// <summary>
    /// Anulacion and Desanulacion form a pair, like Revisado and NoRevisado below, so undoing a
    /// step is logged under a code of its own.
    /// </summary>
    public static readonly CodNom Anulacion = new CodNom("Anulacion", "Anulacion");
    public static readonly CodNom Desanulacion = new CodNom("Desanulacion", "Desanulacion");
    /// <summary>
    /// Recontabilizacion and the two deletions after it concern a document's accounting and
    /// inventory records rather than the document itself.
    /// </summary>
    public static readonly CodNom Recontabilizacion = new CodNom("Recontabilizacion", "Recontabilizacion");
    public static readonly CodNom EliminacionContabilizacion = new CodNom("EliminacionContabilizacion", "Eliminacion contabilizacion");
    public static readonly CodNom EliminacionRegistroInventario = new CodNom("EliminacionRegistroInventario", "Eliminacion registro inventario");
    public static readonly CodNom CambioFecha = new CodNom("CambioFecha", "Cambio fecha");
    public static readonly CodNom Revisado = new CodNom("Revisado", "Revisado");
    public static readonly CodNom NoRevisado = new CodNom("NoRevisado", "No revisado");
    public static readonly CodNom ConfirmadoCentroMovilidad = new CodNom("ConfirmadoCentroMovilidad", "Confirmado centro movilidad");
    /// <summary>
    /// Approval codes come in Aproba and DesAproba pairs, one pair for commercial approval and one
    /// for cartera approval.
    /// </summary>
    public static readonly CodNom AprobaComercial = new CodNom("AprobaComercial", "Aproba comercial");
    public static readonly CodNom DesAprobaComercial = new CodNom("DesAprobaComercial", "Des aproba comercial");
    public static readonly CodNom AprobaCartera = new CodNom("AprobaCartera", "Aproba cartera");
    public static readonly CodNom DesAprobaCartera = new CodNom("DesAprobaCartera", "Des aproba cartera");
    /// <summary>
    /// External renumbering has its own code, separate from RenumerarDocumento.
    /// </summary>
    public static readonly CodNom RenumeracionExternaDocumento = new CodNom("RenumeracionExternaDocumento", "Renumeracion externa documento");
    public static readonly CodNom CambioVendedorDocumento = new CodNom("CambioVendedorDocumento", "Cambio vendedor documento");
    public static readonly CodNom CambioCcostosDocumento = new CodNom("CambioCcostosDocumento", "Cambio ccostos documento");
    public static readonly CodNom CambioBodegaDocumento = new CodNom("CambioBodegaDocumento", "Cambio bodega documento");
    public static readonly CodNom RecalcularCantidadesTraslado = new CodNom("RecalcularCantidadesTraslado", "Recalcular cantidades traslado");
    public static readonly CodNom EliminacionDocRela = new CodNom("EliminacionDocRela", "Eliminacion doc rela");
    /// <summary>
    /// Acronyms are lowercased in labels, so this label reads "cedi", just as IntegracionWMS gets
    /// "wms".
    /// </summary>
    public static readonly CodNom ErrorFacturarCEDI = new CodNom("ErrorFacturarCEDI", "Error facturar cedi");
    public static readonly CodNom EmisionFacturaElectronica = new CodNom("EmisionFacturaElectronica", "Emision factura electronica");
    /// <summary>
    /// Third-party and article entries each come as create, modify, delete and reclassify codes.
    /// </summary>
    public static readonly CodNom CreaTercero = new CodNom("CreaTercero", "Crea tercero");
    public static readonly CodNom ModiTercero = new CodNom("ModiTercero", "Modi tercero");
    public static readonly CodNom EliminaTercero = new CodNom("EliminaTercero", "Elimina tercero");
    public static readonly CodNom ReclasificacionTercero = new CodNom("ReclasificacionTercero", "Reclasificacion tercero");
    /// <summary>
    /// The code is Creaarticulo with a lowercase a, unlike CreaTercero and ModiArticulo, and its
    /// label is not split into words.
    /// </summary>
    public static readonly CodNom Creaarticulo = new CodNom("Creaarticulo", "Creaarticulo");
    public static readonly CodNom ModiArticulo = new CodNom("ModiArticulo", "Modi articulo");
    public static readonly CodNom EliminaArticulo = new CodNom("EliminaArticulo", "Elimina articulo");
    public static readonly CodNom ReclasificacionArticulo = new CodNom("ReclasificacionArticulo", "Reclasificacion articulo");
    /// <summary>
    /// Document-type entries have no reclassify code; instead, CambioConsecTipoDoc covers changes
    /// to the consecutive number.
    /// </summary>
    public static readonly CodNom CreaTipodoc = new CodNom("CreaTipodoc", "Crea tipodoc");
    public static readonly CodNom ModiTipodoc = new CodNom("ModiTipodoc", "Modi tipodoc");
    public static readonly CodNom EliminaTipodoc = new CodNom("EliminaTipodoc", "Elimina tipodoc");
    public static readonly CodNom CambioConsecTipoDoc = new CodNom("CambioConsecTipoDoc", "Cambio consec tipo doc");
    /// <summary>
    /// The unlock code is abbreviated to DesbloqPeriodo while the lock code is spelled out, so both
    /// spellings must be kept exactly as they are.
    /// </summary>
    public static readonly CodNom BloqueoPeriodo = new CodNom("BloqueoPeriodo", "Bloqueo periodo");
    public static readonly CodNom DesbloqPeriodo = new CodNom("DesbloqPeriodo", "Desbloq periodo");
    public static readonly CodNom IntegracionWMS = new CodNom("IntegracionWMS", "Integracion wms");
    public static readonly CodNom EliminacionGrupoCtasCuentaInventariosIva = new CodNom("EliminacionGrupoCtasCuentaInventariosIva", "Eliminacion grupo ctas cuenta inventarios iva");
    public static readonly CodNom ImportarDesdeExcel = new CodNom("ImportarDesdeExcel", "Importar desde excel");
}
