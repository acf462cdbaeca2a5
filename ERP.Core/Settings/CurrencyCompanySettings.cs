/*
 * Holds five adjustment concept codes, one each for Banco, Caja, Cxc, Cxp and Inversion. Each is a
 * string setting registered through Setting with null as its default. The constructor forwards its
 * arguments to CompanySettingsBase and calls Initialize once all five exist.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de moneda (conceptos de ajuste por diferencia en cambio).
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class CurrencyCompanySettings : CompanySettingsBase
    {
        public CompanySetting<string> conceptoAjusDifBanco { get; }
        public CompanySetting<string> conceptoAjusDifCaja { get; }
        public CompanySetting<string> conceptoAjusDifCxc { get; }
        public CompanySetting<string> conceptoAjusDifCxp { get; }
        public CompanySetting<string> conceptoAjusDifInversion { get; }

        public CurrencyCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            // The keys are these lower-case names exactly as written, taken through nameof.
            conceptoAjusDifBanco = Setting<string>(nameof(conceptoAjusDifBanco), null);
            conceptoAjusDifCaja = Setting<string>(nameof(conceptoAjusDifCaja), null);
            conceptoAjusDifCxc = Setting<string>(nameof(conceptoAjusDifCxc), null);
            conceptoAjusDifCxp = Setting<string>(nameof(conceptoAjusDifCxp), null);
            conceptoAjusDifInversion = Setting<string>(nameof(conceptoAjusDifInversion), null);
            // Runs only after all five concept settings are registered.
            Initialize();
        }
    }
}
