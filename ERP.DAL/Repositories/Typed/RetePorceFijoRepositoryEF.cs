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
    public partial class RetePorceFijoRepositoryEF : QueryRepositoryEF
    {
        public RetePorceFijoRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The withholding brackets of table reteporcefijo (from/to value in UVT, rate, deduction and
        /// addition), those of employee <paramref name="terceroID"/> only when given (all rows when
        /// null), in the order they were stored (by id): the calculation applies them in that order.
        /// </summary>
        public List<RetePorceFijoResult> GetRetePorceFijoResults(string terceroID)
        {
            return DC.reteporcefijo.AsNoTracking()
                .Where(r => terceroID == null || r.terceroID == terceroID)
                .OrderBy(r => r.id)
                .Select(r => new RetePorceFijoResult { reteporcefijo = r })
                .ToList();
        }
    }
}
