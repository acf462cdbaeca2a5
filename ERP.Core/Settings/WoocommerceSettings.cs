/*
 * Declares the company settings of the online store integration: seven values read by property
 * name from the company's parameter table. Each is wrapped in a CompanySetting and built through
 * the base class's Setting helper, and the constructor arguments go straight on to the base.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de la integración con WooCommerce. Los indicadores de sincronización no tienen valor predeterminado: deben configurarse.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class WoocommerceSettings : CompanySettingsBase
    {
        public CompanySetting<bool> DescargarDatosInicialesDesdeWC { get; }
        public CompanySetting<bool> SoloCambios { get; }
        /// <summary>JSON de ConfiguracionWoocommerce.</summary>
        public CompanySetting<string> ConfiguracionWoocommerce { get; }
        public CompanySetting<bool> ManageStock { get; }
        public CompanySetting<bool> PrecioYCantidadMayoresACero { get; }
        public CompanySetting<bool> SincronizarGrupos { get; }
        public CompanySetting<bool> SincronizarIva { get; }

        public WoocommerceSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            DescargarDatosInicialesDesdeWC = Setting<bool>(nameof(DescargarDatosInicialesDesdeWC));
            SoloCambios = Setting<bool>(nameof(SoloCambios));
            // The configuration is held as one JSON string with null as its default, and it is not
            // parsed here.
            ConfiguracionWoocommerce = Setting<string>(nameof(ConfiguracionWoocommerce), null);
            ManageStock = Setting<bool>(nameof(ManageStock), false);
            PrecioYCantidadMayoresACero = Setting<bool>(nameof(PrecioYCantidadMayoresACero), false);
            SincronizarGrupos = Setting<bool>(nameof(SincronizarGrupos));
            SincronizarIva = Setting<bool>(nameof(SincronizarIva));
            // Initialize is called only after all seven settings have been created, so every one
            // of them exists by then.
            Initialize();
        }
    }
}
