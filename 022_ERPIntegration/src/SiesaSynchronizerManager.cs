/*
 * Configures the Siesa source on top of IntegrationSynchronizationManagerBase. The constructor
 * requires the integration model, and OtherAssignations casts each synchronizer to
 * SynchronizerEFBase and hands it that model. The version probe always returns 0 and validation
 * always passes. Unlike the Pellarel and WooCommerce managers, it keeps the base sequential run
 * with no extra exception handling.
 */
using Fennetix.Common.Synchronization;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Integration.Core;
using ERP.Integration.Siesa;

namespace ERP.Integration
{
    public class SiesaSynchronizerManager : IntegrationSynchronizationManagerBase
    {
        public SiesaSynchronizerManager(UnitOfWorkEF uow,SiesaIntegrationModel SiesaIntegrationModel)
            : base(uow)
        {
            if (SiesaIntegrationModel == null)
            {
                throw new ArgumentNullException("SiesaIntegrationModel");
            }

            _IntegrationModel = SiesaIntegrationModel;
        }

        protected override void OtherAssignations(SynchronizerBase s)
        {
            ((SynchronizerEFBase)s).IntegrationModel = this.IntegrationModel;
        }

        protected override Task<int> GetVersionSyncActual()
        {
            return Task.Run(() =>
            {
                return 0;
            });
        }

        protected override async Task<bool> ValidationsBeforeSynchronizing()
        {
            return await Task.Run(() =>
            {
                return true;
            });
        }

        protected override void InitializeSynchronizers()
        {
            // Lookup synchronizers are registered before articulo, and articulo before
            // presentacion, listprecio, precio, codbar and pdasincrosaldosart. tercero and tervend
            // come before tipodoc, documento and pdasaldoscxc.
            Synchronizers.Add(new bodega_synchronizer());
            Synchronizers.Add(new condipago_synchronizer());
            Synchronizers.Add(new marca_synchronizer());
            Synchronizers.Add(new grupo_synchronizer());
            Synchronizers.Add(new ccosto_synchronizer());
            // The helper is built on UOWBase.DC, the data context of the manager's base unit of
            // work.
            Synchronizers.Add(new articulo_synchronizer(new ProductCRUDHelper(UOWBase.DC)));
            Synchronizers.Add(new presentacion_synchronizer());
            Synchronizers.Add(new listprecio_synchronizer());
            Synchronizers.Add(new precio_synchronizer());
            Synchronizers.Add(new codbar_synchronizer());
            Synchronizers.Add(new pdasincrosaldosart_synchronizer());
            Synchronizers.Add(new tercero_synchronizer(new ThirdCRUDHelper(UOWBase.DC)));
            Synchronizers.Add(new tervend_synchronizer());
            Synchronizers.Add(new tipodoc_synchronizer());
            // Qualified with Siesa to select that namespace's documento_synchronizer, because
            // PellarelSync and WoocommerceSync also define one with the same name.
            Synchronizers.Add(new Siesa.documento_synchronizer());
            Synchronizers.Add(new pdasaldoscxc_synchronizer());
        }
    }
}
