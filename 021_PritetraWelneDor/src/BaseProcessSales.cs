using System;
using ERP.Core.DatosExtra;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Es para los procesos de ventas que lleven despachos en el fomrato que usan, Ordenes o Pedidos
    /// </summary>
    public abstract class BaseProcessSales : BaseProcessInventory
    {
        /// <summary>
        /// Takes no progress callback, so sales processes always pass null for it to the inventory
        /// base.
        /// </summary>
        public BaseProcessSales(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue, proceso procesoDocumento, ConfiguracionProcesoDocumentoBase configuracionProceso)
            : base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso)
        { }
    }
}
