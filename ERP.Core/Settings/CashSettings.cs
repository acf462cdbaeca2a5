/*
 * Holds the two cash parameters, both flags defaulting to false. They are registered through
 * Setting in the constructor before Initialize, and the constructor arguments go to
 * CompanySettingsBase as given.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de caja.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class CashSettings : CompanySettingsBase
    {
        public CompanySetting<bool> NumExternoReqReciboCaja { get; }
        public CompanySetting<bool> SincronizarRecaudosEnElCentroMovilidadConFechaServidor { get; }

        public CashSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            NumExternoReqReciboCaja = Setting<bool>(nameof(NumExternoReqReciboCaja), false);
            SincronizarRecaudosEnElCentroMovilidadConFechaServidor = Setting<bool>(nameof(SincronizarRecaudosEnElCentroMovilidadConFechaServidor), false);
            // Stays last, because a setting registered after this call would not be present when
            // Initialize runs.
            Initialize();
        }
    }
}
