using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros del punto de venta.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class POSCompanySettings : CompanySettingsBase
    {
        public CompanySetting<bool> EmitirDocumentosPOSComoElectronicos { get; }

        public POSCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            EmitirDocumentosPOSComoElectronicos = Setting<bool>(nameof(EmitirDocumentosPOSComoElectronicos), false);
            Initialize();
        }
    }
}
