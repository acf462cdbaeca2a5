using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros del punto de venta.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class POSCompanySettings : CompanySettingsBase
    {
        /// <summary>Cantidad que toma por omisión un ítem nuevo en el punto de venta.</summary>
        public CompanySetting<decimal> CantDefectoPOS { get; }
        public CompanySetting<bool> EmitirDocumentosPOSComoElectronicos { get; }

        public POSCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            CantDefectoPOS = Setting<decimal>(nameof(CantDefectoPOS), 1m);
            EmitirDocumentosPOSComoElectronicos = Setting<bool>(nameof(EmitirDocumentosPOSComoElectronicos), false);
            Initialize();
        }
    }
}
