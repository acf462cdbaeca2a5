/*
 * Loads every fixed payroll concept with its payroll concept and wraps each entity in a
 * ConceptoFijoDTO.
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
    public partial class ConceptoFijoRepositoryEF : RepositoryEF<conceptofijo>
    {
        public ConceptoFijoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The fixed payroll concepts (of a contract, of a payroll or of every one), each with its concept.</summary>
        public List<ConceptoFijoDTO> GetConceptosFijosDTO()
        {
            // Include brings conceptonomina in the same query, and ToList runs that query before
            // wrapping because the initializer holds whole entities. The entities are untracked,
            // and no filter is applied.
            return DC.conceptofijo.AsNoTracking().Include(c => c.conceptonomina).ToList()
                .Select(c => new ConceptoFijoDTO { conceptofijo = c }).ToList();
        }
    }
}
