/*
 * Holds the fiscal parameters as eight typed settings: four text settings that default to null and
 * four boolean flags that default to false. All are registered through Setting under their own
 * property names before Initialize runs.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros fiscales.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class FiscalSettings : CompanySettingsBase
    {
        public CompanySetting<string> ReteFteAnticipadaAutoAplicadaVenta { get; }
        public CompanySetting<bool> RegimenSimpleTributacion { get; }
        public CompanySetting<bool> AutoRetenerEnVentaRegSimple { get; }
        public CompanySetting<string> AutoReteICAInversa { get; }
        public CompanySetting<string> AutoReteICA { get; }
        public CompanySetting<string> ReteFteAutoAplicadaVenta { get; }
        public CompanySetting<bool> UsaAutoICA { get; }
        public CompanySetting<bool> ExtensionParaCalculoRetencionRentaPorItemActivada { get; }

        public FiscalSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            ReteFteAnticipadaAutoAplicadaVenta = Setting<string>(nameof(ReteFteAnticipadaAutoAplicadaVenta), null);
            // RegimenSimpleTributacion and AutoRetenerEnVentaRegSimple are independent keys, and
            // nothing here ties the second to the first being true.
            RegimenSimpleTributacion = Setting<bool>(nameof(RegimenSimpleTributacion), false);
            AutoRetenerEnVentaRegSimple = Setting<bool>(nameof(AutoRetenerEnVentaRegSimple), false);
            AutoReteICAInversa = Setting<string>(nameof(AutoReteICAInversa), null);
            AutoReteICA = Setting<string>(nameof(AutoReteICA), null);
            ReteFteAutoAplicadaVenta = Setting<string>(nameof(ReteFteAutoAplicadaVenta), null);
            // UsaAutoICA is likewise a separate flag from the AutoReteICA and AutoReteICAInversa
            // texts, and no check links them here.
            UsaAutoICA = Setting<bool>(nameof(UsaAutoICA), false);
            ExtensionParaCalculoRetencionRentaPorItemActivada = Setting<bool>(nameof(ExtensionParaCalculoRetencionRentaPorItemActivada), false);
            Initialize();
        }
    }
}
