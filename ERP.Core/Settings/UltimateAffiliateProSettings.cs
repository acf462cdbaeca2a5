using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de la integración con Ultimate Affiliate Pro.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class UltimateAffiliateProSettings : CompanySettingsBase
    {
        /// <summary>JSON de ConfiguracionIntegracionUltimateAffiliatePro.</summary>
        public CompanySetting<string> ConfiguracionIntegracionUltimateAffiliatePro { get; }

        public UltimateAffiliateProSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            ConfiguracionIntegracionUltimateAffiliatePro = Setting<string>(nameof(ConfiguracionIntegracionUltimateAffiliatePro), null);
            Initialize();
        }
    }
}
