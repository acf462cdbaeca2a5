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

        /// <summary>True when the commission rule applies to the sale (function ReglaEsValidaComisionDocGeneral).</summary>
        public bool ReglaEsValidaComisionDocGeneral(regla r, VentasComi_Result venta)
        {
            if (r == null || venta == null)
                return false;
            return DC.ExecuteScalarFunction<bool?>("ReglaEsValidaComisionDocGeneral", ("reglaID", r.id), ("tipo", venta.tipo),
                ("grupovendID", venta.grupovendID), ("articuloID", venta.articuloID), ("grupoID", venta.grupoID), ("lineaID", venta.lineaID),
                ("marcaID", venta.marcaID), ("bodegaID", venta.bodegaID), ("listprecioID", venta.listprecioID)) ?? false;
        }
    }
}
