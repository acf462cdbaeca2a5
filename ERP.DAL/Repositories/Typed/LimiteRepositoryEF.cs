/*
 * Returns payroll withholding limits as class, subclass and value triples, read without tracking
 * and optionally restricted to one year.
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
    public partial class LimiteRepositoryEF : QueryRepositoryEF
    {
        public LimiteRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The payroll withholding limits (table limite) of a year (all when null).</summary>
        public List<LimiteResult> GetLimiteResults(int? ano = null)
        {
            // When ano is null the first disjunct is true for every row, so all years come back in
            // database order; with a year given, only rows whose año equals it are returned, and
            // an unknown year gives an empty list.
            return DC.limite.AsNoTracking().Where(l => ano == null || l.año == ano)
                .Select(l => new LimiteResult { claseid = l.claseid, subclaseid = l.subclaseid, valor = l.valor }).ToList();
        }
    }
}
