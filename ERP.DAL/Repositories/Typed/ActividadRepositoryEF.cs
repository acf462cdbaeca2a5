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
    public partial class ActividadRepositoryEF : QueryRepositoryEF
    {
        public ActividadRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>Recent CRM activities, of one activity or filtered by dates, third party and person in charge.</summary>
        public List<ActividadResult> GetActividadesRecientesResults(DateTime? fechaDesde = null, DateTime? fechaHasta = null, int? actividadID = null, string terceroID = null, string responsableID = null)
        {
            return DC.ExecuteProcedure<ActividadResult>("GetActividadesRecientesResults", ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta), ("actividadID", actividadID), ("terceroID", terceroID), ("responsableID", responsableID));
        }
    }
}
