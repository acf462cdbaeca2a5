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
            WCObject wc = new WCObject(new RestAPI(apiUri, key, secret));
            // The model gets the shared unit of work plus a factory for creating new units of
            // work.
            return new WoocommerceIntegration.WooCommerceIntegrationModel(UoW, createUoW, wc);
        }
    }
}
