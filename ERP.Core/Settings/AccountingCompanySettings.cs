/*
 * Declares the company's accounting settings as typed CompanySetting properties, each created
 * through the base class's Setting helper with its property name as the key and with a default
 * value. The constructor creates every setting first and only then calls Initialize.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros contables de la empresa.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class AccountingCompanySettings : CompanySettingsBase
    {
        /// <summary>JSON de la lista de SalesAccountingConfigurationByLoyaltyProgram.</summary>
        public CompanySetting<string> ConfiguracionContableProgramaFidelizacion { get; }
        public CompanySetting<string> CtaBalanceoInterad { get; }
        public CompanySetting<string> CtaComisionInterad { get; }
        public CompanySetting<string> CtaCostoInterad { get; }
        public CompanySetting<string> CtaDescuentoFinancieroBase { get; }
        public CompanySetting<string> CtaDescuentoFinancieroNIIF { get; }
        public CompanySetting<bool> ReteCREEOpcional { get; }

        public AccountingCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            // nameof keeps each key equal to its property name, so renaming a property also
            // changes its key.
            ConfiguracionContableProgramaFidelizacion = Setting<string>(nameof(ConfiguracionContableProgramaFidelizacion), null);
            CtaBalanceoInterad = Setting<string>(nameof(CtaBalanceoInterad), null);
            CtaComisionInterad = Setting<string>(nameof(CtaComisionInterad), null);
            CtaCostoInterad = Setting<string>(nameof(CtaCostoInterad), null);
            CtaDescuentoFinancieroBase = Setting<string>(nameof(CtaDescuentoFinancieroBase), null);
            CtaDescuentoFinancieroNIIF = Setting<string>(nameof(CtaDescuentoFinancieroNIIF), null);
            // ReteCREEOpcional is the only non-string setting here; its default is false, while
            // every account setting defaults to null.
            ReteCREEOpcional = Setting<bool>(nameof(ReteCREEOpcional), false);
            // Called last, so every setting property is already assigned when it runs.
            Initialize();
        }
    }
}
