/*
 * Lists the programmed visits of one sales route between two optional dates, sorted by date, by
 * tying each visit to the route through its rutavendet stop.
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
    public partial class RutaVenProgramacionRepositoryEF : QueryRepositoryEF
    {
        public RutaVenProgramacionRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The programmed visits (rutavenprogramacion) of the stops of a sales route between two dates.</summary>
        public Task<List<RutaVenProgramaResult>> GetRutaVenProgramacionByRutaVenIDResults(int rutavenID, DateTime? fechaDesde, DateTime? fechaHasta)
        {
            // A visit belongs to the route when a rutavendet row with its rutavendetID has that
            // rutavenID, and Any keeps each visit once. Both date bounds are inclusive and a null
            // bound leaves that side open, so two nulls return every visit of the route.
            return DC.rutavenprogramacion.AsNoTracking()
                .Where(p => DC.rutavendet.Any(d => d.id == p.rutavendetID && d.rutavenID == rutavenID))
                .Where(p => (fechaDesde == null || p.fecha >= fechaDesde) && (fechaHasta == null || p.fecha <= fechaHasta))
                .OrderBy(p => p.fecha).Select(p => new RutaVenProgramaResult()).ToListAsync();
        }
    }
}
