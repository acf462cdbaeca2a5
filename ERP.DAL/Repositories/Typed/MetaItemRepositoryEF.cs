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

        /// <summary>Row of the procedure GetMetaItemResults (the item without its entity).</summary>
        private sealed class MetaItemRow
        {
            public int Id { get; set; }
            public int? MetaID { get; set; }
            public string VendedorID { get; set; }
            public string VendedorNombre { get; set; }
            public string ArticuloID { get; set; }
            public string GrupoID { get; set; }
            public string GrupoNombre { get; set; }
            public string MarcaID { get; set; }
            public string MarcaNombre { get; set; }
            public DateTime? Fdesde { get; set; }
            public DateTime? Fhasta { get; set; }
        }

        /// <summary>
        /// Items of a goal (or of all goals) valid in the period, of one seller when given (procedure
        /// GetMetaItemResults); each comes with its stored metaitem row.
        /// </summary>
        public async Task<List<MetaItemResult>> GetMetaItemResults(int? metaID, DateTime? fechaDesde, DateTime? fechaHasta,
            bool negativesAreZero = false, string vendedorID = null, int? tipo = null)
        {
            var rows = await DC.ExecuteProcedureAsync<MetaItemRow>("GetMetaItemResults", ("metaID", metaID), ("fechaDesde", fechaDesde),
                ("fechaHasta", fechaHasta), ("negativesAreZero", negativesAreZero), ("vendedorID", vendedorID), ("tipo", tipo));
            var ids = rows.Select(r => r.Id).ToList();
            var items = await DbSet.Where(m => ids.Contains(m.id)).ToDictionaryAsync(m => m.id);
            return rows.Select(r => new MetaItemResult
            {
                Id = r.Id, MetaID = r.MetaID, VendedorID = r.VendedorID, VendedorNombre = r.VendedorNombre, ArticuloID = r.ArticuloID,
                GrupoID = r.GrupoID, GrupoNombre = r.GrupoNombre, MarcaID = r.MarcaID, MarcaNombre = r.MarcaNombre,
                Fdesde = r.Fdesde, Fhasta = r.Fhasta, MetaItem = items.GetValueOrDefault(r.Id)
            }).ToList();
        }
    }
}
