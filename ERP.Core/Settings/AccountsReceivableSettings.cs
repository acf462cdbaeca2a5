/*
 * Groups the accounts-receivable parameters as typed CompanySetting properties. The constructor
 * passes the unit of work, the optional preloaded id-to-value map and both flags to
 * CompanySettingsBase unchanged. It then registers each property through Setting with its default
 * and calls Initialize last.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de cartera.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class AccountsReceivableSettings : CompanySettingsBase
    {
        /// <summary>JSON de la lista de ConfigDeterioroCartera.</summary>
        public CompanySetting<string> ConfigDeterioroCartera { get; }
        public CompanySetting<bool> JustificaPagoAbonado { get; }
        public CompanySetting<bool> RecalcularFechaVencimientoConFechaEntrega { get; }
        public CompanySetting<bool> ValidarPagoACarteraConMasEdad { get; }

        public AccountsReceivableSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            // Keys come from nameof, so renaming a property also changes the paramconfig id it is
            // matched to.
            ConfigDeterioroCartera = Setting<string>(nameof(ConfigDeterioroCartera), null);
            JustificaPagoAbonado = Setting<bool>(nameof(JustificaPagoAbonado), false);
            RecalcularFechaVencimientoConFechaEntrega = Setting<bool>(nameof(RecalcularFechaVencimientoConFechaEntrega), false);
            ValidarPagoACarteraConMasEdad = Setting<bool>(nameof(ValidarPagoACarteraConMasEdad), false);
            // Called after every registration, so no setting is missing when it runs.
            Initialize();
        }
    }
}
