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
    public partial class ReglaRepositoryEF : RepositoryEF<regla>
    {
        public ReglaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// True when the commission rule applies to the sale: the sale's seller group is the rule's (when the rule names
        /// one) and, when the rule lists items (reglaart), one of them matches the sale's article, line, brand and
        /// warehouse in each of those it names.
        /// </summary>
        public bool ReglaEsValidaComisionDocGeneral(regla r, VentasComi_Result venta)
        {
            if (r == null || venta == null)
                return false;
            return DC.regla.Any(x => x.id == r.id
                && (x.grupovendID == null || x.grupovendID == venta.grupovendID)
                && (!x.reglaarts.Any() || x.reglaarts.Any(a => (a.articuloID == null || a.articuloID == venta.articuloID)
                    && (a.lineaID == null || a.lineaID == venta.lineaID) && (a.marcaID == null || a.marcaID == venta.marcaID)
                    && (a.bodegaID == null || a.bodegaID == venta.bodegaID))));
        }
    }
}
