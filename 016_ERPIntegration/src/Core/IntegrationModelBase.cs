/*
 * Base class for integration models. It holds the EF unit of work it was built with and an
 * optional factory for more units of work. It also supplies the remote download and the server
 * clock that Synchronizer calls on every run.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ERP.Integration.Core
{
    public partial class IntegrationModelBase
    {
        private UnitOfWorkEF _UOW;
        public UnitOfWorkEF UOW { get => _UOW; }
        public ERPContext DC { get => _UOW.DC; }

        private Func<UnitOfWorkEF> _delegateCreateUoWEFDC;
        public Func<UnitOfWorkEF> DelegateCreateUoWEFDC { get => _delegateCreateUoWEFDC; }

        public IntegrationModelBase(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoWEFDC)
        {
            if (UoW == null)
            {
                throw new ArgumentNullException("UoW");
            }
            this._UOW = UoW;
            _delegateCreateUoWEFDC = delegateCreateUoWEFDC;
        }

        public virtual Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> LocalEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            // Derived models must override this. Synchronizer.GetRemoteTable calls it on each run,
            // and this base version makes that run fail.
            throw new NotSupportedException("El modelo de integración actual no implementa la descarga de tablas remotas");
        }

        public virtual DateTime GetServerDateTime()
        {
            // Returns this machine's local time, which Synchronizer stores in
            // versionsincro.fechahora as the date of the run.
            return DateTime.Now;
        }
    }

}
