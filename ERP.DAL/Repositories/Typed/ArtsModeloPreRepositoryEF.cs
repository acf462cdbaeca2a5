/*
 * Lists the rows of artsmodelopre as ArtsModeloPreResult objects, projected in the database with
 * an explicit member list rather than by name.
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
    public partial class ArtsModeloPreRepositoryEF : QueryRepositoryEF
    {
        public ArtsModeloPreRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The articles of each pricing model (table artsmodelopre).</summary>
        public List<ArtsModeloPreResult> GetArtsModeloPreResults()
        {
            // Sorted by id, but id itself is not copied. Only the nine listed columns reach the
            // result, so a new column appears only once it is added to this list by hand. Rows are
            // read untracked.
            return DC.artsmodelopre.AsNoTracking().OrderBy(a => a.id)
                .Select(a => new ArtsModeloPreResult
                {
                    modelopreID = a.modelopreID, listprecioID = a.listprecioID, articuloID = a.articuloID, marcaID = a.marcaID, lineaID = a.lineaID,
                    grupoID = a.grupoID, factor = a.factor, factor2 = a.factor2, tomarputilidadprecio = a.tomarputilidadprecio
                }).ToList();
        }
    }
}
