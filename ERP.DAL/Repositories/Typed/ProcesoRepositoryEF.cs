/*
 * Fetches the scheduler's queued tasks in the requested states, lowest id first and without
 * tracking, each with its version bytes.
 */
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ProcesoRepositoryEF : RepositoryEF<proceso>
    {
        public ProcesoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The scheduled tasks of the job queue in the states (when null, the ones still to run: initial or failed), in id order.</summary>
        public Task<List<ProcesoResult>> GetQueueTasksSchedulerResults(int[] estados = null)
        {
            // With no states given, the query takes initial and failed tasks, so failed tasks are
            // listed again alongside new ones; an empty array matches nothing and returns an empty
            // list.
            estados ??= new[] { (int)ERP.Constants.EstadoProcesoSistema.INICIAL, (int)ERP.Constants.EstadoProcesoSistema.ERROR };
            // versionfila is read by name through EF.Property, so a property of that name must be
            // mapped on proceso, or the query fails when it runs.
            return DbSet.AsNoTracking().Where(p => estados.Contains(p.estado)).OrderBy(p => p.id)
                .Select(p => new ProcesoResult { id = p.id, idpadre = p.idpadre, estado = p.estado, parametros = p.parametros, resultado = p.resultado, versionfila = EF.Property<byte[]>(p, "versionfila") })
                .ToListAsync();
        }
    }
}
