using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;

namespace ERP.Sales
{
    public partial class GoalManager
    {
        /// <summary>
        /// Evaluates the goals shown (MetasManagerViewModel.EvaluateGoals): for every goal row of each goal, loaded for the
        /// period as GetMetaItemResults loads it, the achieved value (metaitem.valorcumplido) is the subtotal of the lines
        /// of the salesperson's non-voided sales documents (classes ClasesComprobante.GrupoVentas) dated in the row's
        /// period (or the period asked for), narrowed to the row's article, group or brand when the row has one; then
        /// all the changes are saved at once.
        /// </summary>
        public async Task EvaluateGoalsAndSaveChanges(IEnumerable<MetaResult> metas, DateTime? fechaDesde, DateTime? fechaHasta)
        {
            string[] clasesVenta = ClasesComprobante.GrupoVentas;
            foreach (MetaResult meta in metas ?? Enumerable.Empty<MetaResult>())
            {
                List<MetaItemResult> items = await GetMetaItemResults(meta.Id, fechaDesde, fechaHasta);
                foreach (MetaItemResult item in items.Where(i => i.MetaItem != null))
                {
                    DateTime desde = item.Fdesde ?? fechaDesde ?? DateTime.MinValue;
                    DateTime hasta = item.Fhasta ?? fechaHasta ?? DateTime.MaxValue;
                    var lineas = from l in OC.itart
                                 join d in OC.documento on l.documentoID equals d.id
                                 join t in OC.tipodoc on d.tipo equals t.codigo
                                 join a in OC.articulo on l.articuloID equals a.id
                                 where !d.anulado && d.vendedorID == item.VendedorID && d.fecha >= desde && d.fecha <= hasta
                                       && clasesVenta.Contains(t.clasedoc)
                                 select new { l.vrsubtotal, l.articuloID, a.grupoID, a.marcaID };
                    if (item.ArticuloID != null)
                        lineas = lineas.Where(x => x.articuloID == item.ArticuloID);
                    if (item.GrupoID != null)
                        lineas = lineas.Where(x => x.grupoID == item.GrupoID);
                    if (item.MarcaID != null)
                        lineas = lineas.Where(x => x.marcaID == item.MarcaID);
                    item.MetaItem.valorcumplido = (await lineas.Select(x => x.vrsubtotal).ToListAsync()).Sum();
                }
            }
            await UoW.BulkSaveChangesAsync(false);
        }
    }
}
