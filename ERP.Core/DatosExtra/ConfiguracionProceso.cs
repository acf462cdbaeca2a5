using ERP.Constants;

namespace ERP.Core.DatosExtra
{
    /// <summary>
    /// Sentencia SQL que un proceso ejecuta por cada comprobante que genera. Los parámetros se pasan
    /// aparte de la sentencia.
    /// </summary>
    public class ConfiguracionComandoSQL
    {
        /// <summary>Ejemplo: UPDATE documento SET tag3 = 'nuevo tag' WHERE id=@p0</summary>
        public string SentenciaSQL { get; set; }
        public object[] SentenciaSQLParametros { get; set; }
        /// <summary>Índices de SentenciaSQLParametros que se reemplazan por el id del comprobante generado.</summary>
        public int[] SentenciaSQLActualizarParametrosSQLConDocumentoID { get; set; }
        /// <summary>True: se ejecuta antes de guardar los cambios del contexto.</summary>
        public bool SentenciaSQLEjecutarAntesDeGuardar { get; set; }
    }

    /// <summary>Tipo de la configuración de un proceso en cola (el <see cref="DatosExtra.TipoId"/> de sus parámetros).</summary>
    public enum TipoConfiguracionProceso
    {
        DocumentoBase = TiposDatosExtra.ConfiguracionProcesoDocumentoBase,
        FacturaVenta = TiposDatosExtra.ConfiguracionProcesoFacturaVenta,
        OrdenCompra = TiposDatosExtra.ConfiguracionProcesoOrdenCompra,
        PedidoVenta = TiposDatosExtra.ConfiguracionProcesoPedidoVenta,
        Remision = TiposDatosExtra.ConfiguracionProcesoRemision,
        GeneracionPreciosPorConfirmar = TiposDatosExtra.ConfiguracionProcesoGeneracionPreciosPorConfirmar,
        AjusteDocumento = TiposDatosExtra.Ajuste_Documento,
    }

    /// <summary>
    /// Parámetros de un proceso en cola sobre un documento (guardado en proceso.parametros): cambios de
    /// estado, liberación de inventario separado y una sentencia SQL opcional.
    /// </summary>
    public class ConfiguracionProcesoDocumentoBase : DatosExtra
    {
        public ConfiguracionProcesoDocumentoBase() : base(TiposDatosExtra.ConfiguracionProcesoDocumentoBase) { }

        protected ConfiguracionProcesoDocumentoBase(int tipoId) : base(tipoId) { }

        public int DocumentoID { get; set; }
        public string TipoDocID { get; set; }
        public string NumeroDoc { get; set; }
        public bool LiberarSeparado { get; set; }
        public List<int> ItartsIdsALiberar { get; set; }
        public bool LiberarSeparadoDocRela { get; set; }
        public int? LiberarSeparadoDocRelaID { get; set; }
        public List<int> ItartsIdsDocrelaALiberar { get; set; }
        /// <summary>Estado (EstadoDocumento) que toman los ítems del documento relacionado liberados.</summary>
        public EstadoDocumento? NuevoEstadoItartsIdsDocrelaALiberar { get; set; }
        /// <summary>Estado de flujo; con NuevoEstadoFludocDocumentID se aplica a ese documento y no al de la cola.</summary>
        public string NuevoEstadoFludoc { get; set; }
        public int? NuevoEstadoFludocDocumentID { get; set; }
        /// <summary>Se convierte a EstadoDocumento; null deja el estado sin cambio.</summary>
        public int? NuevoEstadoc { get; set; }
        public int? NuevoEstadocDocumentID { get; set; }
        public ConfiguracionComandoSQL ConfiguracionComandSQL { get; set; }
        public bool ImputarSoloInventario { get; set; }
        /// <summary>Por omisión se valida la existencia de inventario.</summary>
        public bool ValidarExistenciaInventario { get; set; } = true;
    }

    /// <summary>Nuevo estado para ítems de pedidos de venta.</summary>
    public class NewStatusForItart
    {
        public EstadoDocumento NewStatus { get; set; }
        public string Observation { get; set; }
        public List<int> ItartsIDToApplyNewStatus { get; set; } = new List<int>();
    }

    /// <summary>Cambios de estado que un proceso aplica a los ítems de los pedidos de venta relacionados.</summary>
    public class ConfigurationOperationChangeStatusDocument
    {
        public List<NewStatusForItart> NewStatusForItartsPedidoVentas { get; set; } = new List<NewStatusForItart>();
    }

    public class ConfiguracionProcesoFacturaVenta : ConfiguracionProcesoDocumentoBase
    {
        public ConfiguracionProcesoFacturaVenta() : base(TiposDatosExtra.ConfiguracionProcesoFacturaVenta) { }

        public ConfigurationOperationChangeStatusDocument ConfigOperationChangeStatusDocument { get; set; }
    }

    public class ConfiguracionProcesoOrdenCompra : ConfiguracionProcesoDocumentoBase
    {
        public ConfiguracionProcesoOrdenCompra() : base(TiposDatosExtra.ConfiguracionProcesoOrdenCompra) { }

        public ConfigurationOperationChangeStatusDocument ConfigOperationChangeStatusDocument { get; set; }
    }

    public class ConfiguracionProcesoPedidoVenta : ConfiguracionProcesoDocumentoBase
    {
        public ConfiguracionProcesoPedidoVenta() : base(TiposDatosExtra.ConfiguracionProcesoPedidoVenta) { }
    }

    /// <summary>Proceso que crea una remisión a partir de otro documento.</summary>
    public class ConfiguracionProcesoRemision : ConfiguracionProcesoDocumentoBase
    {
        public ConfiguracionProcesoRemision() : base(TiposDatosExtra.ConfiguracionProcesoRemision) { }

        public int? DocumentoOrigenID { get; set; }
        public bool CrearDesdeFacturaVenta { get; set; }
    }

    /// <summary>Proceso que genera los precios por confirmar de un documento.</summary>
    public class ConfiguracionProcesoGeneracionPreciosPorConfirmar : ConfiguracionProcesoDocumentoBase
    {
        public ConfiguracionProcesoGeneracionPreciosPorConfirmar() : base(TiposDatosExtra.ConfiguracionProcesoGeneracionPreciosPorConfirmar) { }
    }

    /// <summary>Proceso de ajuste de un documento.</summary>
    public class ConfiguracionProcesoAjusteDocumento : ConfiguracionProcesoDocumentoBase
    {
        public ConfiguracionProcesoAjusteDocumento() : base(TiposDatosExtra.Ajuste_Documento) { }
    }
}
