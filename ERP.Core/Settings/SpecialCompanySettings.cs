using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Configuración especial de la empresa (integraciones, seguimiento de estados, concurrencia).
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class SpecialCompanySettings : CompanySettingsBase
    {
        /// <summary>Grupo de promociones del día sin IVA.</summary>
        public CompanySetting<string> GrupoPromoDiaSinIva { get; }
        /// <summary>Configuración (XML) de la integración con Siesa UNO Enterprise; la clave SQL va cifrada.</summary>
        public CompanySetting<string> ConfiguracionIntegracionSiesaUnoEnterprise { get; }
        public CompanySetting<bool> IntegracionSiesaUnoEnterprise { get; }
        public CompanySetting<bool> SeguimientoEstadosDocumentosNivelDetalle { get; }
        /// <summary>JSON de InformationProcessCompactAccounting.</summary>
        public CompanySetting<string> ProcesoCompactacionContabilidad { get; }
        public CompanySetting<bool> DesactivadaConcurrenciaCRUDDocumentos { get; }
        public CompanySetting<bool> UsaIntegracionSiigo { get; }
        public CompanySetting<bool> AlAplicarImpoconValidarDptoBodegaYCliente { get; }
        public CompanySetting<bool> AreaDatos { get; }
        /// <summary>JSON de la conexión con Pellarel.</summary>
        public CompanySetting<string> ConfiguracionIntegracionPellarel { get; }
        public CompanySetting<bool> RecibirCorreoConCopiaDeLaFacturaElectronica { get; }
        /// <summary>URL del webhook que recibe los cambios de estado de los productos de los pedidos.</summary>
        public CompanySetting<string> EndPointNotificacionEstadoProductosProductoServicioWebHook { get; }
        /// <summary>Dirección remitente de los correos de notificación de la empresa.</summary>
        public CompanySetting<string> CorreoNotificacionesEmpresa { get; }
        /// <summary>Destinatarios (separados por ; o ,) de los informes de error de las integraciones.</summary>
        public CompanySetting<string> CorreosNotificacionIntegracion { get; }
        /// <summary>Base URL of the loyalty platform (RaldeRel) that receives the order-line webhooks.</summary>
        public CompanySetting<string> URLBaseWebHookRaldeRel { get; }
        /// <summary>Authentication endpoint (relative to the base URL) of that platform's webhook service.</summary>
        public CompanySetting<string> EndPointAutenticacionServicioWebHookRaldeRel { get; }
        /// <summary>User and password the webhook service authenticates with.</summary>
        public CompanySetting<string> UsuarioAutenticacionWebHookRaldeRel { get; }
        public CompanySetting<string> ContrasenaAutenticacionWebHookRaldeRel { get; }

        public SpecialCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            GrupoPromoDiaSinIva = Setting<string>(nameof(GrupoPromoDiaSinIva), null);
            ConfiguracionIntegracionSiesaUnoEnterprise = Setting<string>(nameof(ConfiguracionIntegracionSiesaUnoEnterprise), null);
            IntegracionSiesaUnoEnterprise = Setting<bool>(nameof(IntegracionSiesaUnoEnterprise), false);
            SeguimientoEstadosDocumentosNivelDetalle = Setting<bool>(nameof(SeguimientoEstadosDocumentosNivelDetalle), false);
            ProcesoCompactacionContabilidad = Setting<string>(nameof(ProcesoCompactacionContabilidad), null);
            DesactivadaConcurrenciaCRUDDocumentos = Setting<bool>(nameof(DesactivadaConcurrenciaCRUDDocumentos), false);
            UsaIntegracionSiigo = Setting<bool>(nameof(UsaIntegracionSiigo), false);
            AlAplicarImpoconValidarDptoBodegaYCliente = Setting<bool>(nameof(AlAplicarImpoconValidarDptoBodegaYCliente), false);
            AreaDatos = Setting<bool>(nameof(AreaDatos), false);
            ConfiguracionIntegracionPellarel = Setting<string>(nameof(ConfiguracionIntegracionPellarel), null);
            RecibirCorreoConCopiaDeLaFacturaElectronica = Setting<bool>(nameof(RecibirCorreoConCopiaDeLaFacturaElectronica), false);
            EndPointNotificacionEstadoProductosProductoServicioWebHook = Setting<string>(nameof(EndPointNotificacionEstadoProductosProductoServicioWebHook), null);
            CorreoNotificacionesEmpresa = Setting<string>(nameof(CorreoNotificacionesEmpresa), null);
            CorreosNotificacionIntegracion = Setting<string>(nameof(CorreosNotificacionIntegracion), null);
            URLBaseWebHookRaldeRel = Setting<string>(nameof(URLBaseWebHookRaldeRel), null);
            EndPointAutenticacionServicioWebHookRaldeRel = Setting<string>(nameof(EndPointAutenticacionServicioWebHookRaldeRel), null);
            UsuarioAutenticacionWebHookRaldeRel = Setting<string>(nameof(UsuarioAutenticacionWebHookRaldeRel), null);
            ContrasenaAutenticacionWebHookRaldeRel = Setting<string>(nameof(ContrasenaAutenticacionWebHookRaldeRel), null);
            Initialize();
        }
    }
}
