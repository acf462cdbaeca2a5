/*
 * Holds company purchasing parameters: three flags that default to false, plus two text settings
 * (an order document type and a receiving warehouse) that default to null. The constructor passes
 * its arguments to CompanySettingsBase unchanged, registers each setting through Setting and then
 * calls Initialize.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de compras de la empresa.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class PurchaseCompanySettings : CompanySettingsBase
    {
        public CompanySetting<bool> ImpconsumoActivado { get; }
        public CompanySetting<string> TipodocOrdenCompraAprovisionaPedidoVenta { get; }
        public CompanySetting<string> BodegaRecepcionCompras { get; }
        public CompanySetting<bool> CalcularReteFuenteOtrosCostos { get; }
        public CompanySetting<bool> RecalcularFechaVencimientoConFechaRecibe { get; }

        public PurchaseCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            ImpconsumoActivado = Setting<bool>(nameof(ImpconsumoActivado), false);
            TipodocOrdenCompraAprovisionaPedidoVenta = Setting<string>(nameof(TipodocOrdenCompraAprovisionaPedidoVenta), null);
            BodegaRecepcionCompras = Setting<string>(nameof(BodegaRecepcionCompras), null);
            CalcularReteFuenteOtrosCostos = Setting<bool>(nameof(CalcularReteFuenteOtrosCostos), false);
            // This key differs from RecalcularFechaVencimientoConFechaEntrega in
            // AccountsReceivableSettings, so each can be set on its own.
            RecalcularFechaVencimientoConFechaRecibe = Setting<bool>(nameof(RecalcularFechaVencimientoConFechaRecibe), false);
            Initialize();
        }
    }
}
