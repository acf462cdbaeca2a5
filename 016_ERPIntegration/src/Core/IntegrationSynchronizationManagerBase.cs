using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Synchronization;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.Core
{
    /// <summary>
    /// Creates the synchronizers in the constructor, so a derived class must have what
    /// InitializeSynchronizers needs ready before its own constructor body runs.
    /// </summary>
    public abstract class IntegrationSynchronizationManagerBase : SynchronizerManagerBase
    {
        protected IntegrationModelBase _IntegrationModel;

        public IntegrationSynchronizationManagerBase(UnitOfWorkEF uow) : base(uow)
        {
            EnableNotificationRemoteChangeTables = false;
            InitializeSynchronizers();
        }

        /// <summary>
        /// The unit of work typed as the EF one the managers are built with (the derived managers read its DC),
        /// as SynchronizerEFBase.UOW types it for the synchronizers; setting it sets the base property.
        /// </summary>
        public new UnitOfWorkEF UOWBase
        {
            get { return (UnitOfWorkEF)base.UOWBase; }
            set { base.UOWBase = value; }
        }

        public IntegrationModelBase IntegrationModel
        {
            // Null until a derived class sets the field; synchronizers then throw when they read
            // it.
            get { return this._IntegrationModel; }
        }

        /// <summary>
        /// Hands the shared model to each synchronizer; the cast throws if any synchronizer does
        /// not derive from SynchronizerEFBase.
        /// </summary>
        protected override void OtherAssignations(SynchronizerBase s)
        {
            (s as SynchronizerEFBase).IntegrationModel = this.IntegrationModel;
        }
    }
}
