using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de la integración con Pellarel (programa de lealtad).
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class PellarelSettings : CompanySettingsBase
    {
        /// <summary>JSON con el origen de los pedidos de redención a integrar.</summary>
        public CompanySetting<string> DatosPedidosRedencionAIntegrar { get; }
        /// <summary>JSON de la lista de ProgramaNoFacturaCliente.</summary>
        public CompanySetting<string> ConfigProgramaNoFacturaCliente { get; }

        public PellarelSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            DatosPedidosRedencionAIntegrar = Setting<string>(nameof(DatosPedidosRedencionAIntegrar), null);
            ConfigProgramaNoFacturaCliente = Setting<string>(nameof(ConfigProgramaNoFacturaCliente), null);
            Initialize();
        }
    }
}
