/*
 * Configures the UltimateAffiliatePro source with a single tercero synchronizer whose
 * ThirdCRUDHelper is built on the base unit of work's DC. The constructor requires a non-null
 * model, which OtherAssignations passes to each synchronizer after casting it to
 * SynchronizerEFBase. The version probe always returns 0 and the pre-sync validation always
 * succeeds.
 */
using Fennetix.Common.Synchronization;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Integration.Core;
using ERP.Integration.UltimateAffiliatePro;

namespace ERP.Integration
{
    public class UltimateAffiliateProSynchronizeManager : IntegrationSynchronizationManagerBase
    {
        public UltimateAffiliateProSynchronizeManager(UnitOfWorkEF uow,UltimateAffiliateProIntegrationModel UAPintegraModel)
            : base(uow)
        {
            if (UAPintegraModel == null)
            {
                throw new ArgumentNullException("UAPintegraModel");
            }

            _IntegrationModel = UAPintegraModel;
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
            // A new ThirdCRUDHelper is created on each InitializeSynchronizers call and shares
            // UOWBase.DC.
            Synchronizers.Add(new tercero_synchronizer(new ThirdCRUDHelper(UOWBase.DC)));
        }
    }
}
