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
    public partial class TipoDocRepositoryEF : RepositoryEF<tipodoc>
    {
        public TipoDocRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The return document type used to legalise a delivery sheet.</summary>
        public tipodoc GetTipodocDVLegaPlanilla(string tipodocID)
        {
            return DC.tipodoc.Find(tipodocID);
        }

        /// <summary>The cash receipt document type used to legalise a delivery sheet.</summary>
        public tipodoc GetTipodocRCLegaPlanilla(string tipodocID)
        {
            return DC.tipodoc.Find(tipodocID);
        }

        /// <summary>The sales document type of the business-to-business app (procedure GetTipdocForSalesA2B gives its code).</summary>
        public async Task<tipodoc> GetTipdocForSalesA2B()
        {
            string codigo = (await DC.ExecuteProcedureAsync<string>("GetTipdocForSalesA2B")).FirstOrDefault();
            return codigo == null ? null : await DC.tipodoc.AsNoTracking().FirstOrDefaultAsync(t => t.codigo == codigo);
        }
    }
}
