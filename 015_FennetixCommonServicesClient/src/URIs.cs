namespace Fennetix.Common.Services.Client
{
    /// <summary>
    /// Clase que tiene referencias estáticas a las URIs de los servicios web. Esta clase no se debe modificar salvo en el caso que cambie la ruta de acceso de los servicios web. Esta clase puede ser llamada en cualquier punto de la aplicación, y sólo debe ser llamada por la parte servidora, nunca por ninguna parte del cliente. Si se hace una referencia a esta clase desde un cliente, abríamos abierto la puerta a posibles ataques, ya que una URI nos estaría diciendo por parte del servidor a donde y con que parámetros un cliente le tiene que lanzar peticiones
    /// </summary>
    public class URIs
    {
        /**********************Licencias y módulos por defecto *************************/
        public const string ClasicoLicencias_Remote_Production = @"http://legacy-host.example/servicios/licenciaservice.svc/";
        /********************** Fin de licencias y módulos por defecto *************************/

        /********************** Version en penta ******************** */
        public const string ClasicoVentapp_Remote_Production = @"http://legacy-host.example/servicios/ventasservice.svc/";

        /// <summary>
        /// The test entry mirrors the production path above, on a different host.
        /// </summary>
        public const string ClasicoVentApp_Remote_Test = @"http://legacy-host-staging.example/servicios/ventasservice.svc/";
        /********************** Fin de Version en penta ******************** */

        #region Antiguas URIs para cuentas "antiguas" de Azure

        public const string Sales_Remote_Production_OldAccount = @"http://orders-old.example/";
        public const string Sales_Remote_Test_OldAccount = @"http://orders-old-staging.example/";
        public const string Licenses_Remote_OldAccount = @"http://keys-old.example/";
        public const string Licenses_Remote_Testing_OldAccount = @"http://keys-old-staging.example/";

        #endregion

        #region Nuevas URIs para las cuentas del nuevo dominio

        /// <summary>
        /// The Sales and Licenses production entries have no trailing slash, so relative paths
        /// replace the last segment of any path added to them.
        /// </summary>
        public const string Sales_Remote_Production = @"http://orders-api.example";
        public const string Sales_Remote_Test = @"http://orders-api-staging.example";
        /// <summary>
        /// Picking_Local uses the same address, so both point at one local host.
        /// </summary>
        public const string Sales_Local_Test = @"http://localhost:22954//";


        public const string Licenses_Remote_Production = @"http://keys-api.example";
        public const string Licenses_Remote_Test = @"http://keys-api-staging.example/";
        public const string Licenses_Local = @"http://localhost:20455/";

        public const string Picking_Local = @"http://localhost:22954//";

        public const string Serviceman_Local = @"http://localhost:25304/";
        public const string Serviceman_Remote_Production = @"http://field-api.example/";

        /// <summary>
        /// This shares its host with Licenses_Remote_Production, and ERPManagement_Local shares its
        /// port with Licenses_Local.
        /// </summary>
        public const string ERPManagement_Remote = "http://keys-api.example/";
        public const string ERPManagement_Remote_Testing = "http://keys-api-staging2.example/";
        public const string ERPManagement_Local = "http://localhost:20455/";

        #endregion
    }
}
