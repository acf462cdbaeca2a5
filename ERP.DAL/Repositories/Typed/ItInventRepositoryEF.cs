/*
 * Lists the articles that have inventory movements on or after a date, as the starting set for a
 * re-costing run. One grouped query over the itinvent set returns each article once, stamped with
 * that date and already marked as selected.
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
    public partial class ItInventRepositoryEF : RepositoryEF<itinvent>
    {
        public ItInventRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The articles with inventory movements (itinvent) from the date, each selected and to be processed from that date.</summary>
        public Task<List<ArticuloRecosteoResult>> GetArticulosConItInventFechaDesde(DateTime fechaDesde)
        {
            // The date test is inclusive, and grouping by articuloID collapses any number of
            // movements into one row, so an article moved three times since the date still yields
            // a single result. When there are no movements the list is empty.
            return DbSet.Where(t => t.fecha >= fechaDesde).GroupBy(t => t.articuloID)
                .Select(g => new ArticuloRecosteoResult { ArticuloID = g.Key, FechaDesdeRecosteo = fechaDesde, Seleccionado = true }).ToListAsync();
        }
    }
}
