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
    public partial class UvtRepositoryEF : QueryRepositoryEF
    {
        public UvtRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The tax value units (UVT): one row of table uvt per year with its value, those of year
        /// <paramref name="ano"/> only when given (all years when null), ordered by year.
        /// </summary>
        public List<UvtResult> GetUvtResults(int? ano)
        {
            return DC.uvt.AsNoTracking()
                .Where(u => ano == null || u.año == ano)
                .OrderBy(u => u.año).ThenBy(u => u.id)
                .Select(u => new UvtResult { uvt = u })
                .ToList();
        }
    }
}
