using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results.Sales.Route;

namespace ERP.DAL
{
    /// <summary>Repository of the sales routes (rutaven, rutavendet) and the tracking of the sellers' visits.</summary>
    public partial class RutaVenRepositoryEF : RepositoryEF<rutaven>
    {
        public RutaVenRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Records a visit of a seller: the tracking row of the same document (type and number) is
        /// updated, or the new row is added. Saved with the unit of work.
        /// </summary>
        public void UpdateTrackingRouteForVendor(seguimientoruta seguimiento)
        {
            var existente = DC.seguimientoruta.FirstOrDefault(s => s.tipo == seguimiento.tipo && s.numero == seguimiento.numero
                && s.empresaID == seguimiento.empresaID);
            if (existente == null)
            {
                DC.seguimientoruta.Add(seguimiento);
                return;
            }
            existente.fechahora = seguimiento.fechahora;
            existente.terceroID = seguimiento.terceroID;
            existente.vendedorID = seguimiento.vendedorID;
            existente.observacion = seguimiento.observacion;
            existente.geocoordenadarv = seguimiento.geocoordenadarv;
            existente.origen = seguimiento.origen;
            existente.extraruta = seguimiento.extraruta;
        }

        /// <summary>The sales routes.</summary>
        public List<RutaVenResult> GetRutasVentaResults()
        {
            return DbSet.AsNoTracking().ProjectByName<rutaven, RutaVenResult>().ToList();
        }

        /// <summary>The stops of a sales route (rutavendet), in their order.</summary>
        public Task<List<RutaVenDetResult>> GetRutavenDetResults(int rutavenID)
        {
            return DC.rutavendet.AsNoTracking().Where(d => d.rutavenID == rutavenID).OrderBy(d => d.orden).ThenBy(d => d.id)
                .ProjectByName<rutavendet, RutaVenDetResult>().ToListAsync();
        }
    }
}
