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
    public partial class ReteDeducMensualRepositoryEF : QueryRepositoryEF
    {
        public ReteDeducMensualRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The monthly withholding deductions (rows of table retededucmensual: employee, class,
        /// subclass, validity fechaini..fechafin, value). Each given argument narrows the rows; a null
        /// one filters nothing: <paramref name="terceroID"/> keeps the employee's rows,
        /// <paramref name="periodonomi"/> the rows whose validity overlaps the payroll period
        /// (fechainicio..fechafin), <paramref name="fechaDesde"/> the rows valid on or after that date
        /// and <paramref name="fechaHasta"/> the rows valid on or before it (so both together keep the
        /// rows overlapping the window). Ordered by employee, start of validity and id.
        /// </summary>
        public List<ReteDeducMensualResult> GetReteDeducMensualResults(string terceroID, PeriodoNomiDTO periodonomi, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            var query = DC.retededucmensual.AsNoTracking().AsQueryable();
            if (terceroID != null)
                query = query.Where(r => r.terceroID == terceroID);
            if (periodonomi != null)
            {
                DateTime periodoInicio = periodonomi.fechainicio;
                DateTime periodoFin = periodonomi.fechafin;
                query = query.Where(r => r.fechaini <= periodoFin && r.fechafin >= periodoInicio);
            }
            if (fechaDesde != null)
            {
                DateTime desde = fechaDesde.Value;
                query = query.Where(r => r.fechafin >= desde);
            }
            if (fechaHasta != null)
            {
                DateTime hasta = fechaHasta.Value;
                query = query.Where(r => r.fechaini <= hasta);
            }
            return query
                .OrderBy(r => r.terceroID).ThenBy(r => r.fechaini).ThenBy(r => r.id)
                .Select(r => new ReteDeducMensualResult { retededucmensual = r })
                .ToList();
        }
    }
}
