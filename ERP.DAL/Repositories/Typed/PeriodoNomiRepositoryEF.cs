/*
 * Loads every payroll period without tracking and wraps each one in a DTO that carries its dates
 * and the number of days it pays.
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
    public partial class PeriodoNomiRepositoryEF : RepositoryEF<periodonomi>
    {
        public PeriodoNomiRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The payroll periods, each with its dates and the days it pays (diasapagar, or the
        /// calendar days of the period when it has none).
        /// </summary>
        public List<PeriodoNomiDTO> GetPeriodonomiTodoDTO()
        {
            // ToList runs first, so the day count is computed in memory. diasapagar is used when
            // set. Otherwise both dates are cut to midnight and both ends are counted, so a period
            // from the 1st to the 15th gives 14 + 1 = 15 days and a one-day period gives 1.
            return DC.periodonomi.AsNoTracking().ToList()
                .Select(p => new PeriodoNomiDTO
                {
                    periodonomi = p,
                    fechainicio = p.fechainicio,
                    fechafin = p.fechafin,
                    dias = p.diasapagar ?? (decimal)(p.fechafin.Date - p.fechainicio.Date).TotalDays + 1,
                })
                .ToList();
        }
    }
}
