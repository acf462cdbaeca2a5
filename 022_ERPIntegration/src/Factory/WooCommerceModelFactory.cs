using ERP.DAL.Repositories;
using System;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;

namespace ERP.Integration.Factory
{
    /// <summary>
    /// Clase Factory WooCommerceModel que se encarga de instanciar la clase, desacoplado de la aplicacion WinForm y Las adaptaciones.
    /// </summary>
    public class WooCommerceModelFactory
    {
        /// <summary>
        /// Metodo que instancia <see cref="WoocommerceIntegration.WooCommerceIntegrationModel"/> 
        /// </summary>
        /// <param name="UoW">Unidad de Trabajo <see cref="UnitOfWorkEF"/> </param>
        /// <param name="createUoW">Unidad de Trabajo <see cref="UnitOfWorkEF"/></param>
        public static WoocommerceIntegration.WooCommerceIntegrationModel GetWooCommerceIntegrationModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> createUoW, string apiUri, string key, string secret)
        {
            // The shop client is built straight from the REST API address, key and secret; these
            // values are passed through unchecked.
            RestAPI api = new RestAPI(apiUri, key, secret);
            WCObject wc = new WCObject(api);
            // The model gets the shared unit of work plus a factory for creating new units of
            // work, and the REST client its own requests go through.
            return new WoocommerceIntegration.WooCommerceIntegrationModel(UoW, createUoW, wc) { API = api };
        }
    }
}
