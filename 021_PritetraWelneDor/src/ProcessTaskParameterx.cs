using ERP.Constants;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Parameter bag for a document process: status changes, release of separated stock, and an
    /// optional SQL statement run for each generated document.
    /// </summary>
    public class ProcessTaskParameterx
    {
        public int DocumentoID { get; set; }
        public string TipodocID { get; set; }
        public int DocumentoOrigenID { get; set; }
        public string TipodocOrigenID { get; set; }
        public string Numerodoc { get; set; }
        public bool LiberarSeparado { get; set; }
        public bool LiberarSeparadoDocRela { get; set; }
        public int? LiberarSeparadoDocRelaID { get; set; }
        /// <summary>
        /// Workflow state code; when NuevoEstadoFludocDocumentID is set it applies to that document
        /// instead of the queued one.
        /// </summary>
        public string NuevoEstadoFludoc { get; set; }
        /// <summary>
        /// Cast to EstadoDocumento; null means the document status is left unchanged.
        /// </summary>
        public int? NuevoEstadoc { get; set; }
        public int? NuevoEstadoFludocDocumentID { get; set; }
        public int? NuevoEstadocDocumentID { get; set; }
        /// <summary>
        /// Sentencia sql para ejecutar por cada comprobante que se haya generado.
        /// Los párametros son de uso en la sentencia sql
        /// Ejemplo: UPDATE documento SET tag3 = 'nuevo tag', cxcpday = 1, cxsaldov = 0 WHERE id=@p0
        /// </summary>
        public string SentenciaSQL { get; set; }
        /// <summary>
        /// Parametros para el sql
        /// </summary>
        public object[] SentenciaSQLParametros { get; set; }
        /// <summary>
        /// Si es True se ejecuta antes de guardar los cambios de ERP.DAL.Core.ERPContext
        /// </summary>
        public bool SentenciaSQLEjecutarAntesDeGuardar { get; set; }
        /// <summary>
        /// Se utiliza cual es el campo de SentenciaSQLParametros qe se va a reemplazar por el DocumentoID del comprobante generado.
        /// Ejemplo: new int[]{0}, se remplazará el primer parametro de SentenciaSQLParametros por el documentoID del comprobante generado
        /// </summary>
        public int[] SentenciaSQLActualizarParametrosSQLConDocumentoID { get; set; }
        public bool ImputarSoloInventario { get; set; }
        /// <summary>
        /// Defaults to true, so stock is validated unless a caller clears it explicitly.
        /// </summary>
        public bool ValidarExistenciaInventario { get; set; } = true;
    }
}
