/*
 * Runs synchronization for the Pellarel source on top of IntegrationSynchronizationManagerBase. It
 * registers one document synchronizer and shares the integration model passed to the constructor
 * with it. OtherAssignations casts each synchronizer it receives to SynchronizerEFBase before
 * handing over the model, so a synchronizer of another type throws InvalidCastException there. The
 * version probe always yields 0 and the pre-sync validation always passes. The sequential run is
 * wrapped so that a failure is traced and recorded in SyncRecordFailedMessages instead of reaching
 * the caller.
 */
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.Pellarel;
using ERP.Integration.PellarelSync;

namespace ERP.Integration
{
    /// <summary>
    /// Synchronization manager for the Pellarel source. It runs a single document synchronizer.
    /// </summary>
    public class PellarelSynchronizerManager : IntegrationSynchronizationManagerBase
    {
        public PellarelSynchronizerManager(UnitOfWorkEF uow, PellarelIntegrationModel PellarelIntegrationModel)
            : base(uow)
        {
            // A null model is rejected here, so _IntegrationModel is never null after
            // construction.
            if (PellarelIntegrationModel == null)
            {
                throw new ArgumentNullException("PellarelIntegrationModel");
            }

            _IntegrationModel = PellarelIntegrationModel;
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
            // The document synchronizer is built with true; what that flag does is decided inside
            // PellarelSync.documento_synchronizer.
            Synchronizers.Add(new PellarelSync.documento_synchronizer(true));
        }

        public override async Task SyncronizeAllSecuencialyAsync(params SynchronizerBase[] includedSynchros)
        {
            string messageError = String.Empty;
            try
            {
                await base.SyncronizeAllSecuencialyAsync(includedSynchros);
            }
            catch (Exception ex)
            {
                // Joins the whole inner-exception chain: an outer 'A' wrapping 'B' wrapping 'C'
                // yields 'A B C'.
                messageError = ex.Message;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    messageError += " " + ex.Message;
                }
                System.Diagnostics.Trace.WriteLine(messageError);
                // The exception is swallowed, so the awaited task completes normally and callers
                // must check SyncRecordFailedMessages to see the failure.
                this.SyncRecordFailedMessages.Add("Sincronizando entidades", messageError);
            }
        }
    }
}
