using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the items of the sales goals.</summary>
    public partial class MetaItemRepositoryEF : RepositoryEF<metaitem>
    {
        public MetaItemRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Items of a goal (or of all goals) whose period meets the given one, of one seller and of
        /// goals of one class (meta.clasemeta) when given, with the names of their seller, group and
        /// brand; each comes with its target and achieved values and its stored metaitem row.
        /// </summary>
        public async Task<List<MetaItemResult>> GetMetaItemResults(int? metaID, DateTime? fechaDesde, DateTime? fechaHasta,
            bool negativesAreZero = false, string vendedorID = null, int? tipo = null)
        {
            var items = await DbSet
                .Where(m => metaID == null || m.metaID == metaID)
                .Where(m => vendedorID == null || m.vendedorID == vendedorID)
                .Where(m => fechaHasta == null || m.fdesde == null || m.fdesde <= fechaHasta)
                .Where(m => fechaDesde == null || m.fhasta == null || m.fhasta >= fechaDesde)
                .Where(m => tipo == null || DC.meta.Any(g => g.id == m.metaID && g.clasemeta == tipo))
                .OrderBy(m => m.id)
                .ToListAsync();
            var vendedores = items.Select(m => m.vendedorID).Distinct().ToList();
            var grupos = items.Select(m => m.grupoID).Distinct().ToList();
            var marcas = items.Select(m => m.marcaID).Distinct().ToList();
            var nomVendedores = await DC.tercero.AsNoTracking().Where(t => vendedores.Contains(t.id)).ToDictionaryAsync(t => t.id, t => t.nombrecompleto ?? t.nombre);
            var nomGrupos = await DC.grupo.AsNoTracking().Where(g => grupos.Contains(g.codigo)).ToDictionaryAsync(g => g.codigo, g => g.nombre);
            var nomMarcas = await DC.marca.AsNoTracking().Where(g => marcas.Contains(g.codigo)).ToDictionaryAsync(g => g.codigo, g => g.nombre);
            return items.Select(m => new MetaItemResult
            {
                Id = m.id, MetaID = m.metaID, VendedorID = m.vendedorID, VendedorNombre = m.vendedorID == null ? null : nomVendedores.GetValueOrDefault(m.vendedorID),
                ArticuloID = m.articuloID, GrupoID = m.grupoID, GrupoNombre = m.grupoID == null ? null : nomGrupos.GetValueOrDefault(m.grupoID),
                MarcaID = m.marcaID, MarcaNombre = m.marcaID == null ? null : nomMarcas.GetValueOrDefault(m.marcaID),
                Fdesde = m.fdesde, Fhasta = m.fhasta, ValorMeta = m.valormeta, ValorCumplido = m.valorcumplido, MetaItem = m
            }).ToList();
        }
    }
}
