/*
 * Configures the WooCommerce source with six synchronizers from WoocommerceSync and shares the
 * required integration model with each one through OtherAssignations, which casts it to
 * SynchronizerEFBase. The version probe always yields 0 and validation always passes. The
 * sequential run catches any failure, joins the exception messages and emails them through
 * EmailService, with a subject that names the database behind the model's context. Nothing is
 * added to SyncRecordFailedMessages.
 */
using Fennetix.Common.Synchronization;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Integration.Core;
using ERP.Integration.WoocommerceIntegration;
using ERP.Integration.WoocommerceSync;
using Microsoft.EntityFrameworkCore;
using SendGrid.Helpers.Mail;

namespace ERP.Integration
{
    public class WoocommerceSynchronizerManager : IntegrationSynchronizationManagerBase
    {
        public WoocommerceSynchronizerManager(UnitOfWorkEF uow, WooCommerceIntegrationModel WoocommerIntegrationModel)
            : base(uow)
        {
            if (WoocommerIntegrationModel == null)
            {
                throw new ArgumentNullException("WooCommerceIntegrationModel");
            }

            _IntegrationModel = WoocommerIntegrationModel;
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
            // Each type is qualified with WoocommerceSync so that namespace's synchronizers are
            // chosen over same-named ones elsewhere.
            Synchronizers.Add(new WoocommerceSync.grupo_synchronizer());
            Synchronizers.Add(new WoocommerceSync.tariva_synchronizer());
            Synchronizers.Add(new WoocommerceSync.articulo_synchronizer());
            Synchronizers.Add(new WoocommerceSync.articulorelacion_synchornizer());
            Synchronizers.Add(new WoocommerceSync.precio_synchronizer());
            Synchronizers.Add(new WoocommerceSync.documento_synchronizer());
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
                // An outer 'A' wrapping 'B' wrapping 'C' gives 'A B B C': the first inner message
                // is added here and then again by the loop.
                messageError = ex.Message + " " + (ex.InnerException != null ? ex.InnerException.Message : "");

                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    messageError += " " + ex.Message;
                }

            }

            // After a catch the text is never empty, because the joining space is always appended,
            // so every caught failure sends an email.
            if (!String.IsNullOrEmpty(messageError))
            {
                var emailService = new EmailService(UOWBase);
                // Gives the quoted database name from the context's connection, or an empty string
                // when the model or its DC is null.
                var databaseName = IntegrationModel?.DC != null ? "'" + this.IntegrationModel.DC.Database.GetDbConnection().Database + "'" : String.Empty;
                // This await is outside the try, so an error while sending the report propagates
                // to the caller.
                await emailService.ReportIntegrationError(error_subject: "Error ejecutando integración Woocommerce " + databaseName, error_message: messageError);
            }
        }
    }
}
