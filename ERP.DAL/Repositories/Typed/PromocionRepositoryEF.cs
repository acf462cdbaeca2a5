using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results.Sales.Promotions;

namespace ERP.DAL
{
    /// <summary>Repository of the promotions; the ones in force are read from promocion with their article entries, conditions and group.</summary>
    public partial class PromocionRepositoryEF : RepositoryEF<promocion>, IPromocionRepository
    {
        public PromocionRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The promotions in force at the date and hour, first entered first: active (activa) of an active group
        /// (grupopromo.activo), whose dates (fdesde, when set, to fhasta) hold the date, whose hours (hdesde, hhasta,
        /// each when set) hold the hour, and enabled on the date's week day (lun ... dom), as 021 Promos reads them.
        /// Each comes with its group, its article entries (with the ids of the entry's group and of the groups under
        /// it) and its conditions (each pointing back to its promotion). No promotion table holds a company column,
        /// so the promotions are the same for every company.
        /// </summary>
        public List<PromocionResult> GetPromocionesVigentes(DateTime fecha, TimeSpan hora)
        {
            var promociones = QueryVigentes(fecha).ToList();
            return ToResults(promociones.Where(p => EnHorario(p, hora)).ToList());
        }

        public async Task<List<PromocionResult>> GetPromocionesVigentesAsync(DateTime fecha, TimeSpan hora)
        {
            var promociones = await QueryVigentes(fecha).ToListAsync();
            return ToResults(promociones.Where(p => EnHorario(p, hora)).ToList());
        }

        /// <summary>Active promotions of an active group whose dates and week days hold the date, with their entries, conditions and group.</summary>
        private IQueryable<promocion> QueryVigentes(DateTime fecha)
        {
            // Only one of these flags is true: a promotion is enabled on the date when its flag for that day is set.
            bool lun = fecha.DayOfWeek == DayOfWeek.Monday;
            bool mar = fecha.DayOfWeek == DayOfWeek.Tuesday;
            bool mie = fecha.DayOfWeek == DayOfWeek.Wednesday;
            bool jue = fecha.DayOfWeek == DayOfWeek.Thursday;
            bool vie = fecha.DayOfWeek == DayOfWeek.Friday;
            bool sab = fecha.DayOfWeek == DayOfWeek.Saturday;
            bool dom = fecha.DayOfWeek == DayOfWeek.Sunday;

            return DC.promocion.AsNoTracking()
                .Include(p => p.grupopromo)
                .Include(p => p.artspromos)
                .Include(p => p.condicionpromos)
                .Where(p => p.activa && p.grupopromo.activo
                    && (p.fdesde == null || p.fdesde <= fecha)
                    && p.fhasta >= fecha
                    && (p.lun && lun || p.mar && mar || p.mie && mie || p.jue && jue || p.vie && vie || p.sab && sab || p.dom && dom))
                .OrderBy(p => p.id)
                .AsSplitQuery();
        }

        /// <summary>The hour is within the promotion's hours (each end only when set).</summary>
        private static bool EnHorario(promocion p, TimeSpan hora)
        {
            return (p.hdesde == null || p.hdesde <= hora) && (p.hhasta == null || p.hhasta >= hora);
        }

        private List<PromocionResult> ToResults(List<promocion> promociones)
        {
            // The group tree (grupo.grupopadre) is read once, only when an article entry names a group.
            ILookup<string, string> hijos = null;
            if (promociones.Any(p => p.artspromos.Any(a => !string.IsNullOrEmpty(a.grupoID))))
            {
                hijos = DC.grupo.AsNoTracking().Where(g => g.grupopadre != null)
                    .Select(g => new { g.codigo, g.grupopadre }).ToList()
                    .ToLookup(g => g.grupopadre, g => g.codigo);
            }

            var resultados = new List<PromocionResult>();
            foreach (promocion p in promociones)
            {
                var promo = new PromocionResult
                {
                    id = p.id,
                    nombre = p.nombre,
                    fdesde = p.fdesde.GetValueOrDefault(),
                    fhasta = p.fhasta,
                    tipobeneficio = p.tipobeneficio,
                    acumulable = p.acumulable,
                    grupopromoID = p.grupopromo?.id ?? 0,
                    GrupoPromoResult = p.grupopromo == null ? null : new GrupoPromoResult { id = p.grupopromo.id, nombre = p.grupopromo.nombre },
                };
                foreach (artspromo a in p.artspromos.OrderBy(a => a.id))
                {
                    promo.ArtsPromoResults.Add(new ArtsPromoResult
                    {
                        id = a.id,
                        promocionID = a.promocionID ?? p.id,
                        excluir = a.excluir,
                        articuloID = a.articuloID,
                        articulobasevarianteID = a.articulobasevarianteID,
                        grupoID = a.grupoID,
                        lineaID = a.lineaID,
                        marcaID = a.marcaID,
                        listprecioID = a.listprecioID,
                        proveedorID = a.proveedorID,
                        bodegaID = a.bodegaID,
                        cantidad = a.cantidad,
                        GrupoJerarqIds = GrupoRepositoryEF.HijosIds(a.grupoID, hijos),
                    });
                }
                foreach (condicionpromo c in p.condicionpromos.OrderBy(c => c.id))
                {
                    promo.CondicionPromoResults.Add(new CondicionPromoResult
                    {
                        id = c.id,
                        promocionID = c.promocionID,
                        PromocionResult = promo,
                        inactivo = c.inactivo,
                        esdescuento = c.esdescuento,
                        vrveneficio = c.vrveneficio,
                        montovalor = c.montovalor,
                        montocant = c.montocant,
                        montomayoi = c.montomayoi,
                        exigirtodos = c.exigirtodos,
                        soloartspromo = c.soloartspromo,
                        paraembalaje = c.paraembalaje,
                        limitecada = c.limitecada,
                        limitecadainf = c.limitecadainf,
                        articuloID = c.articuloID,
                        articulobasevarianteID = c.articulobasevarianteID,
                        bonificararticulousado = c.bonificararticulousado,
                        dtocomovalor = c.dtocomovalor,
                        descuentoabsoluto = c.descuentoabsoluto,
                    });
                }
                resultados.Add(promo);
            }
            return resultados;
        }
    }
}
