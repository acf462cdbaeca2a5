using Newtonsoft.Json;

namespace ERP.Core.DatosExtra
{
    /// <summary>
    /// Códigos de tipo de los datos extra. Cada objeto guardado en una columna datosextra (o en
    /// proceso.parametros) lleva su <see cref="DatosExtra.TipoId"/>; por él se reconoce al leerlo.
    /// </summary>
    public static class TiposDatosExtra
    {
        public const int TerceroFiscales = 1;
        public const int ItartPedidoVentaCyrivikDatosExtra = 2;
        public const int PedidoVentaCyrivikDatosExtra = 3;
        public const int ItartPedidoVentaValemasDatosExtra = 4;
        public const int PedidoVentaValemasDatosExtra = 5;
        public const int PedidoVentaTransicionInvalida = 6;
        public const int DistribucionFacturacionDatosExtra = 7;
        public const int PediProvDatosExtra = 8;
        public const int ConfiguracionProcesoDocumentoBase = 20;
        public const int ConfiguracionProcesoFacturaVenta = 21;
        public const int ConfiguracionProcesoOrdenCompra = 22;
        public const int ConfiguracionProcesoPedidoVenta = 23;
        public const int ConfiguracionProcesoRemision = 24;
        public const int ConfiguracionProcesoGeneracionPreciosPorConfirmar = 25;
        public const int Ajuste_Documento = 26;
        /// <summary>Shipping/billing address of a WooCommerce order (value not confirmed by a schema).</summary>
        public const int ConfiguracionDireccionPedidoWoocommerce = 27;
    }

    /// <summary>
    /// Tipo de los datos extra de identificación fiscal del tercero: la entrada NIT de
    /// tercero.datosextra es el objeto <see cref="TerceroFiscales"/>.
    /// </summary>
    public static class TipoDocIdentDatosExtra
    {
        public const int NIT = TiposDatosExtra.TerceroFiscales;
    }

    /// <summary>
    /// Base de los datos extra: objetos que se guardan como JSON en las columnas datosextra de las
    /// entidades (una lista de objetos de distintos tipos) o en los parámetros de un proceso (un solo
    /// objeto). El tipo de cada objeto se reconoce por <see cref="TipoId"/>.
    /// </summary>
    public abstract class DatosExtra
    {
        protected DatosExtra(int tipoId)
        {
            TipoId = tipoId;
        }

        /// <summary>Código del tipo (<see cref="TiposDatosExtra"/>).</summary>
        public int TipoId { get; set; }
    }

    /// <summary>Datos fiscales del tercero guardados en tercero.datosextra.</summary>
    public class TerceroFiscales : DatosExtra
    {
        public TerceroFiscales() : base(TiposDatosExtra.TerceroFiscales) { }

        public bool AgenteRetenedorIca { get; set; }
    }

    /// <summary>Datos del ítem de un pedido de venta de redención de puntos (programa Cyrivik / Pellarel).</summary>
    public class ItartPedidoVentaCyrivikDatosExtra : DatosExtra
    {
        public ItartPedidoVentaCyrivikDatosExtra() : base(TiposDatosExtra.ItartPedidoVentaCyrivikDatosExtra) { }

        public int Item { get; set; }
        public string Campana { get; set; }
        public int? IDCampana { get; set; }
        public string Ciudad { get; set; }
        public string CodCiudad { get; set; }
        public string Direccion { get; set; }
        public int? IDDireccion { get; set; }
        public string TipoDirEntrega { get; set; }
        public DateTime? FechaDespacho { get; set; }
        public DateTime? FechaEntrega { get; set; }
        /// <summary>Fecha de la factura del ítem (se lee del archivo de despacho).</summary>
        public DateTime? FechaFactura { get; set; }
        public bool Despachado { get; set; }
        public string NumeroGuia { get; set; }
        public string NomTransportador { get; set; }
        public string NumExternoRemision { get; set; }
        public string NumExternoRemisionFactura { get; set; }
        public string DocumentoPersonaRecibe { get; set; }
        public string NombrePersonaRecibe { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Email { get; set; }
        public int? IDCaracteristica { get; set; }
        public string Caracteristica { get; set; }
        public int? IDEstado { get; set; }
        public int? IdCausalEstado { get; set; }
        public string CausalEstado { get; set; }
        public string NombreAgencia { get; set; }
        public string CodigoAgencia { get; set; }
        public string InformacionContactoEspecial { get; set; }
        public string DatosAdicAsociados { get; set; }
        public string DatosAdicCelular { get; set; }
        public string DatosAdicCorreo { get; set; }
        public decimal PuntosXUnidad { get; set; }
        public decimal PuntosRedimidos { get; set; }
        public decimal PorcPagoPuntos { get; set; }
        public decimal ValorVentaEnDinero { get; set; }
        public decimal ValorImpuesto_VentaEnDinero { get; set; }
        public decimal CostoUnitarioVenta { get; set; }
        public decimal VrIngresoPuntosMoneda { get; set; }
        /// <summary>NIT del tercero que lleva el pasivo de los puntos.</summary>
        public string Nit_TerceroPasivoPtos { get; set; }
    }

    /// <summary>Reparto de la facturación de un pedido entre centros de costo / terceros.</summary>
    public class DistribucionFacturacionDatosExtra : DatosExtra
    {
        public DistribucionFacturacionDatosExtra() : base(TiposDatosExtra.DistribucionFacturacionDatosExtra) { }

        public string Numero { get; set; }
        public string CodCentroCosto { get; set; }
        public string TerceroID { get; set; }
        public decimal Factor { get; set; }
    }

    /// <summary>Datos del encabezado de un pedido de venta de redención de puntos (programa Cyrivik / Pellarel).</summary>
    public class PedidoVentaCyrivikDatosExtra : DatosExtra
    {
        public PedidoVentaCyrivikDatosExtra() : base(TiposDatosExtra.PedidoVentaCyrivikDatosExtra) { }

        protected PedidoVentaCyrivikDatosExtra(int tipoId) : base(tipoId) { }

        public int? IdPrograma { get; set; }
        public string Programa { get; set; }
        public int? IDPunto { get; set; }
        public string Punto { get; set; }
        public decimal PuntosRedimidos { get; set; }
        public decimal ValorPunto { get; set; }
        public string NombrePersonaReclama { get; set; }
        public string IdentifAutorizadoARecibir { get; set; }
        public string NombresAutorizadoARecibir { get; set; }
        public string Detalles { get; set; }
        public string NumeroIDEstablecimiento { get; set; }
        public string TipoDocEstablecimiento { get; set; }
        public string OrigenRedencion { get; set; }
        public string CodExternoEnOrigenPuntos { get; set; }
        public List<DistribucionFacturacionDatosExtra> DistribucionFacturacion { get; set; }
    }

    /// <summary>Datos del ítem de un pedido de redención del programa Valemas.</summary>
    public class ItartPedidoVentaValemasDatosExtra : ItartPedidoVentaCyrivikDatosExtra
    {
        public ItartPedidoVentaValemasDatosExtra()
        {
            TipoId = TiposDatosExtra.ItartPedidoVentaValemasDatosExtra;
        }
    }

    /// <summary>Datos del encabezado de un pedido de redención del programa Valemas.</summary>
    public class PedidoVentaValemasDatosExtra : PedidoVentaCyrivikDatosExtra
    {
        public PedidoVentaValemasDatosExtra() : base(TiposDatosExtra.PedidoVentaValemasDatosExtra) { }
    }

    /// <summary>Marca en el ítem de pedido un cambio de estado que no se pudo aplicar.</summary>
    public class PedidoVentaTransicionInvalida : DatosExtra
    {
        public PedidoVentaTransicionInvalida() : base(TiposDatosExtra.PedidoVentaTransicionInvalida) { }

        public string Exception { get; set; }
        public DateTime Fecha { get; set; } = DateTime.Now;
    }

    /// <summary>Datos extra de un pedido a proveedor: los documentos (órdenes de compra) generados a partir de él.</summary>
    public class PediProvDatosExtra : DatosExtra
    {
        public PediProvDatosExtra() : base(TiposDatosExtra.PediProvDatosExtra) { }

        public List<ERP.Constants.TipoNumeroDoc> DocsGenerados { get; set; } = new List<ERP.Constants.TipoNumeroDoc>();
    }

    /// <summary>Cliente y factor de reparto de una factura recurrente.</summary>
    public class FavRecurrClienteDistribFactu
    {
        public string ClienteID { get; set; }
        public decimal FactorDistribucion { get; set; }
    }
}

namespace ERP.Core.DatosExtra.Pellarel
{
    /// <summary>Programa de fidelización cuyos clientes listados no se facturan.</summary>
    public class ProgramaNoFacturaCliente
    {
        public int? FideProgramaId { get; set; }
        public List<string> NoFacturaClienteIds { get; set; } = new List<string>();
    }
}
