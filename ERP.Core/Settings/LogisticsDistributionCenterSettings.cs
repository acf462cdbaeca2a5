/*
 * Holds the distribution-center parameters: default document types for converting between
 * documents, warehouse ids, a minimum sale value and the flags of the sales-order approval flow.
 * Every text setting defaults to null, every flag to false and ValorMinimoVenta to 0. A company
 * with nothing stored therefore gets no default document types and every FlujoAprobacionPedido
 * flag off. The constructor registers all eighteen settings before calling Initialize.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros del centro de distribución (CEDI): tipos de documento predeterminados y flujo de aprobación de pedidos.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class LogisticsDistributionCenterSettings : CompanySettingsBase
    {
        public CompanySetting<string> TipodocpredetlegalizaDV { get; }
        public CompanySetting<string> TipodocpredetlegalizaRC { get; }
        public CompanySetting<bool> RequerirCompraParaPedidosSinDisponibilidadDeInventario { get; }
        public CompanySetting<bool> SepararSoloCantidadCompletaEnItartPedido { get; }
        public CompanySetting<decimal> ValorMinimoVenta { get; }
        public CompanySetting<string> BodegaDevolucionesVentaCEDI { get; }
        public CompanySetting<bool> CEDICyrivik { get; }
        public CompanySetting<string> TipodocPredetSegmentaPedidos { get; }
        public CompanySetting<string> Tipodocpredetcotizaafactura { get; }
        public CompanySetting<string> Tipodocpredetpediafactura { get; }
        public CompanySetting<bool> FlujoAprobacionPedidoAprobarSinEjecutarFlujo { get; }
        public CompanySetting<bool> FlujoAprobacionPedidoEjecutarAprobacionCartera { get; }
        public CompanySetting<bool> FlujoAprobacionPedidoEjecutarAprobacionComercial { get; }
        public CompanySetting<bool> FlujoAprobacionPedidoEjecutarSeparacionInventario { get; }
        public CompanySetting<bool> GenerarRemisionParaDespachoPedidoDeVenta { get; }
        /// <summary>JSON de SalesOrderApprovalFlowSetting; si está, prevalece sobre los indicadores FlujoAprobacionPedido*.</summary>
        public CompanySetting<string> SalesOrderApprovalFlowSetting { get; }
        public CompanySetting<string> TipodocPedidoARemisionParaDespachoPedido { get; }
        public CompanySetting<string> TipodocpredetRemisionDespachoADevolucionDR { get; }

        public LogisticsDistributionCenterSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            TipodocpredetlegalizaDV = Setting<string>(nameof(TipodocpredetlegalizaDV), null);
            TipodocpredetlegalizaRC = Setting<string>(nameof(TipodocpredetlegalizaRC), null);
            RequerirCompraParaPedidosSinDisponibilidadDeInventario = Setting<bool>(nameof(RequerirCompraParaPedidosSinDisponibilidadDeInventario), false);
            SepararSoloCantidadCompletaEnItartPedido = Setting<bool>(nameof(SepararSoloCantidadCompletaEnItartPedido), false);
            // Decimal with a 0m default, so an amount such as 0.1 is kept exact, which a double
            // could not represent.
            ValorMinimoVenta = Setting<decimal>(nameof(ValorMinimoVenta), 0m);
            BodegaDevolucionesVentaCEDI = Setting<string>(nameof(BodegaDevolucionesVentaCEDI), null);
            CEDICyrivik = Setting<bool>(nameof(CEDICyrivik), false);
            TipodocPredetSegmentaPedidos = Setting<string>(nameof(TipodocPredetSegmentaPedidos), null);
            Tipodocpredetcotizaafactura = Setting<string>(nameof(Tipodocpredetcotizaafactura), null);
            Tipodocpredetpediafactura = Setting<string>(nameof(Tipodocpredetpediafactura), null);
            // The four FlujoAprobacionPedido flags are registered one by one as independent keys.
            // AprobarSinEjecutarFlujo sits beside the three Ejecutar flags, and nothing here
            // decides which wins when several are true.
            FlujoAprobacionPedidoAprobarSinEjecutarFlujo = Setting<bool>(nameof(FlujoAprobacionPedidoAprobarSinEjecutarFlujo), false);
            FlujoAprobacionPedidoEjecutarAprobacionCartera = Setting<bool>(nameof(FlujoAprobacionPedidoEjecutarAprobacionCartera), false);
            FlujoAprobacionPedidoEjecutarAprobacionComercial = Setting<bool>(nameof(FlujoAprobacionPedidoEjecutarAprobacionComercial), false);
            FlujoAprobacionPedidoEjecutarSeparacionInventario = Setting<bool>(nameof(FlujoAprobacionPedidoEjecutarSeparacionInventario), false);
            // GenerarRemisionParaDespachoPedidoDeVenta and
            // TipodocPedidoARemisionParaDespachoPedido are separate keys: the flag defaults to
            // false and the document type to null. Nothing here requires the type to be set when
            // the flag is on.
            GenerarRemisionParaDespachoPedidoDeVenta = Setting<bool>(nameof(GenerarRemisionParaDespachoPedidoDeVenta), false);
            // Stored as raw text with a null default; no JSON parsing or comparison with the flags
            // happens here, so a malformed value is not rejected at this point.
            SalesOrderApprovalFlowSetting = Setting<string>(nameof(SalesOrderApprovalFlowSetting), null);
            TipodocPedidoARemisionParaDespachoPedido = Setting<string>(nameof(TipodocPedidoARemisionParaDespachoPedido), null);
            TipodocpredetRemisionDespachoADevolucionDR = Setting<string>(nameof(TipodocpredetRemisionDespachoADevolucionDR), null);
            // Kept last, so all eighteen registrations come before it.
            Initialize();
        }
    }
}
