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

        /// <summary>The scheduled tasks of the job queue in the states (all valid states when null).</summary>
        public Task<List<ProcesoResult>> GetQueueTasksSchedulerResults(int[] estados = null)
        {
            return DC.ExecuteProcedureAsync<ProcesoResult>("GetQueueTasksSchedulerResults", ("estados", estados == null ? null : string.Join(",", estados)));
        }
    }
}
