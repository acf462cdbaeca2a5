using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros generales de la empresa.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class EnterpriseSettings : CompanySettingsBase
    {
        public CompanySetting<string> ModalDistribucion { get; }
        public CompanySetting<string> MonedaEmpresa { get; }

        public EnterpriseSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            ModalDistribucion = Setting<string>(nameof(ModalDistribucion), null);
            MonedaEmpresa = Setting<string>(nameof(MonedaEmpresa), null);
            Initialize();
        }
    }
}
