/*
 * Holds company sales parameters: handling of bonificados and obsequios, cupo cartera checks,
 * FavRecurr document types, accounting account ids, price rounding and a maximum line discount.
 * Each of the thirty properties is registered through Setting under its own name. Flags default to
 * false, text settings to null and PDtoMaxCliente to 100. Initialize runs once all of them exist.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de ventas de la empresa.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class SalesCompanySettings : CompanySettingsBase
    {
        public CompanySetting<bool> AsignarPesoManual { get; }
        public CompanySetting<bool> BonificacionManual { get; }
        public CompanySetting<bool> CalcularImpuestoALaBolsaAsociadoAUnProducto { get; }
        public CompanySetting<bool> ManejarDescuentos100ComoBonificados { get; }
        public CompanySetting<bool> NoPermitirCambiarClienteEnVentas { get; }
        public CompanySetting<bool> NumExternoObligatorio { get; }
        public CompanySetting<bool> PermitirValidarCupoCarteraPedido { get; }
        public CompanySetting<bool> AplicarProductosBonificadosComoObsequio { get; }
        public CompanySetting<bool> AsumirIVAVentaProductoBonificado { get; }
        public CompanySetting<string> FavRecurrTipodocParaFactura { get; }
        public CompanySetting<string> FavRecurrTipodocParaPreFactura { get; }
        public CompanySetting<bool> FavRecurrUsaPrefactura { get; }
        public CompanySetting<string> CtaIDCostoProductosObsequios { get; }
        public CompanySetting<string> FactuProgCostoVentaEstimadoContrapCuentaID { get; }
        public CompanySetting<string> FactuProgCostoVentaEstimadoCuentaID { get; }
        public CompanySetting<string> FactuRedePuntosIngresoGeneralPagoDineroCuentaID { get; }
        public CompanySetting<string> FactuRedePuntosIvaGeneralPagoDineroCuentaID { get; }
        public CompanySetting<string> FactuRedePuntosIngresoCuentaID { get; }
        public CompanySetting<bool> NOValidarCupoCeroCliente { get; }
        /// <summary>Accounting of a branch third party is charged to its parent third party (tercero.idpadre).</summary>
        public CompanySetting<bool> ImputarSucursalConTerceroPadre { get; }
        public CompanySetting<string> TipodocParaFacturarRemisionDespachoObsequio { get; }
        public CompanySetting<string> TipodocParaFacturarRemisionDespachoValores { get; }
        public CompanySetting<string> TipodocParaFacturarPrefacturas { get; }
        public CompanySetting<string> TipodocParaPreFacturarPedidos { get; }
        public CompanySetting<bool> EmitirFEConNombreFpagoPersonalizada { get; }
        public CompanySetting<string> FormulaRedondPrecios { get; }
        public CompanySetting<bool> NoFacturarConCarteraVencida { get; }
        /// <summary>Descuento máximo (%) que se admite en un ítem de venta.</summary>
        public CompanySetting<decimal> PDtoMaxCliente { get; }
        public CompanySetting<bool> PreguntarPreConIVACotizacion { get; }
        public CompanySetting<bool> CostearRemisioneYFacturasVenta { get; }

        public SalesCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            AsignarPesoManual = Setting<bool>(nameof(AsignarPesoManual), false);
            BonificacionManual = Setting<bool>(nameof(BonificacionManual), false);
            CalcularImpuestoALaBolsaAsociadoAUnProducto = Setting<bool>(nameof(CalcularImpuestoALaBolsaAsociadoAUnProducto), false);
            // ManejarDescuentos100ComoBonificados, AplicarProductosBonificadosComoObsequio and
            // AsumirIVAVentaProductoBonificado are independent flags, so any combination of them
            // can be stored.
            ManejarDescuentos100ComoBonificados = Setting<bool>(nameof(ManejarDescuentos100ComoBonificados), false);
            NoPermitirCambiarClienteEnVentas = Setting<bool>(nameof(NoPermitirCambiarClienteEnVentas), false);
            NumExternoObligatorio = Setting<bool>(nameof(NumExternoObligatorio), false);
            PermitirValidarCupoCarteraPedido = Setting<bool>(nameof(PermitirValidarCupoCarteraPedido), false);
            AplicarProductosBonificadosComoObsequio = Setting<bool>(nameof(AplicarProductosBonificadosComoObsequio), false);
            AsumirIVAVentaProductoBonificado = Setting<bool>(nameof(AsumirIVAVentaProductoBonificado), false);
            FavRecurrTipodocParaFactura = Setting<string>(nameof(FavRecurrTipodocParaFactura), null);
            FavRecurrTipodocParaPreFactura = Setting<string>(nameof(FavRecurrTipodocParaPreFactura), null);
            // FavRecurrUsaPrefactura is registered beside the two FavRecurr document types without
            // linking them: the flag defaults to false and both types to null.
            FavRecurrUsaPrefactura = Setting<bool>(nameof(FavRecurrUsaPrefactura), false);
            CtaIDCostoProductosObsequios = Setting<string>(nameof(CtaIDCostoProductosObsequios), null);
            // Account ids are plain strings defaulting to null; nothing here checks that they name
            // existing accounts.
            FactuProgCostoVentaEstimadoContrapCuentaID = Setting<string>(nameof(FactuProgCostoVentaEstimadoContrapCuentaID), null);
            FactuProgCostoVentaEstimadoCuentaID = Setting<string>(nameof(FactuProgCostoVentaEstimadoCuentaID), null);
            FactuRedePuntosIngresoGeneralPagoDineroCuentaID = Setting<string>(nameof(FactuRedePuntosIngresoGeneralPagoDineroCuentaID), null);
            FactuRedePuntosIvaGeneralPagoDineroCuentaID = Setting<string>(nameof(FactuRedePuntosIvaGeneralPagoDineroCuentaID), null);
            FactuRedePuntosIngresoCuentaID = Setting<string>(nameof(FactuRedePuntosIngresoCuentaID), null);
            // PermitirValidarCupoCarteraPedido and NOValidarCupoCeroCliente are worded in opposite
            // senses and both default to false. Read each by its own name rather than treating one
            // as the negation of the other.
            NOValidarCupoCeroCliente = Setting<bool>(nameof(NOValidarCupoCeroCliente), false);
            ImputarSucursalConTerceroPadre = Setting<bool>(nameof(ImputarSucursalConTerceroPadre), false);
            // Four document types for the invoicing steps (obsequio, valores, prefacturas and
            // pedidos to prefactura), each on its own key with a null default.
            TipodocParaFacturarRemisionDespachoObsequio = Setting<string>(nameof(TipodocParaFacturarRemisionDespachoObsequio), null);
            TipodocParaFacturarRemisionDespachoValores = Setting<string>(nameof(TipodocParaFacturarRemisionDespachoValores), null);
            TipodocParaFacturarPrefacturas = Setting<string>(nameof(TipodocParaFacturarPrefacturas), null);
            TipodocParaPreFacturarPedidos = Setting<string>(nameof(TipodocParaPreFacturarPedidos), null);
            EmitirFEConNombreFpagoPersonalizada = Setting<bool>(nameof(EmitirFEConNombreFpagoPersonalizada), false);
            // Kept as raw text; it is neither parsed nor validated here.
            FormulaRedondPrecios = Setting<string>(nameof(FormulaRedondPrecios), null);
            // Worded as a prohibition, so its false default leaves the prohibition off.
            NoFacturarConCarteraVencida = Setting<bool>(nameof(NoFacturarConCarteraVencida), false);
            // Defaults to 100m, so with nothing stored the configured maximum is the full 100 %.
            PDtoMaxCliente = Setting<decimal>(nameof(PDtoMaxCliente), 100m);
            PreguntarPreConIVACotizacion = Setting<bool>(nameof(PreguntarPreConIVACotizacion), false);
            CostearRemisioneYFacturasVenta = Setting<bool>(nameof(CostearRemisioneYFacturasVenta), false);
            // Follows all thirty registrations.
            Initialize();
        }
    }
}
