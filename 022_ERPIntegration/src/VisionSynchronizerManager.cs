/*
 * Configures the Vision source with zona, tariva and articulo synchronizers; the articulo one gets
 * a ProductCRUDHelper over UOWBase.DC. The constructor rejects a null model, and OtherAssignations
 * casts each synchronizer to SynchronizerEFBase and gives it that model. The version probe always
 * yields 0, validation always passes, and the base sequential run is used unchanged.
 */
using Fennetix.Common.Synchronization;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Integration.Core;
using ERP.Integration.Vision;

namespace ERP.Integration;
public class VisionSynchronizerManager : IntegrationSynchronizationManagerBase
{
    public VisionSynchronizerManager(UnitOfWorkEF uow,VisionIntegrationModel VisionIntegrationModel)
        : base(uow)
    {
        if (VisionIntegrationModel == null)
        {
            throw new ArgumentNullException("VisionIntegrationModel");
        }

        _IntegrationModel = VisionIntegrationModel;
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
        Synchronizers.Add(new zona_synchronizer());
        Synchronizers.Add(new tariva_synchronizer());
        // Uses the same helper type as the Siesa article synchronizer, built fresh over
        // UOWBase.DC.
        Synchronizers.Add(new articulo_synchronizer(new ProductCRUDHelper(UOWBase.DC)));
    }
}
