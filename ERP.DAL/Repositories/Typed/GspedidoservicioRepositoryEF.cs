using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the service orders (gspedidoservicio) and their item lines.</summary>
    public partial class GspedidoservicioRepositoryEF : RepositoryEF<gspedidoservicio>
    {
        public GspedidoservicioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Deletes every service order with its article and repair lines, in the database.</summary>
        public async Task DeleteAllServiceOrderWithDetails()
        {
            await DC.gsitreparapedidoservicio.ExecuteDeleteAsync();
            await DC.gsitpedidoservicio.ExecuteDeleteAsync();
            await DbSet.ExecuteDeleteAsync();
        }

        /// <summary>The service orders with those external ids, with their lines loaded.</summary>
        public async Task<List<gspedidoservicio>> GetAllWithDetailsAsync(List<long> idsExternos)
        {
            var keys = idsExternos.Select(k => (long?)k).ToList();
            IQueryable<gspedidoservicio> query = DbSet.Where(g => keys.Contains(g.idexterno));
            query = IncludeIfMapped(query, "gsitpedidoservicios");
            query = IncludeIfMapped(query, "gsitreparapedidoservicios");
            return await query.ToListAsync();
        }
    }
}
