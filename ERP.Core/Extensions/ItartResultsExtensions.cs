using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>Sales-order items (itart) as the order-item results the billing screens list and process.</summary>
    public static class ItartResultsExtensions
    {
        /// <summary>
        /// One result per item, in document and line order: the item's own values, its document's type, number,
        /// external number, date and customer, its state and state name, its article's name, and the item itself
        /// (itart, itartID) when the result carries them. detach: the items leave the context (a read-only
        /// listing); otherwise they stay tracked so that changes made through the results are saved.
        /// </summary>
        public static List<ItartPedidoVentaResult> GetItartPedidoVentaResultsFromItarts(this IEnumerable<itart> itarts, ERPContext dc, bool detach)
        {
            var items = (itarts ?? Enumerable.Empty<itart>()).ToList();
            var docIds = items.Where(i => i.documento == null).Select(i => i.documentID).Distinct().ToList();
            var docs = docIds.Count == 0 || dc == null ? new Dictionary<int, documento>()
                : dc.Set<documento>().AsNoTracking().Where(d => docIds.Contains(d.id)).ToDictionary(d => d.id);
            var artIds = items.Where(i => i.articulo == null && i.articuloID != null).Select(i => i.articuloID).Distinct().ToList();
            var nombres = artIds.Count == 0 || dc == null ? new Dictionary<string, string>()
                : dc.Set<articulo>().AsNoTracking().Where(a => artIds.Contains(a.codigo)).Select(a => new { a.codigo, a.nombre }).ToList()
                    .GroupBy(a => a.codigo).ToDictionary(g => g.Key, g => g.First().nombre);

            var results = new List<ItartPedidoVentaResult>();
            foreach (var it in items.OrderBy(i => i.documentID).ThenBy(i => i.orden))
            {
                var doc = it.documento ?? (docs.TryGetValue(it.documentID, out var d) ? d : null);
                var r = EntityMapper.CopyTo(it, new ItartPedidoVentaResult(), false, "id", "estado", "documento");
                r.id = it.id;
                r.itemID = it.id;
                r.documentID = it.documentID;
                r.cantidad = it.cantidad.GetValueOrDefault();
                r.cantidadsugerida = it.cantidadsugerida.GetValueOrDefault();
                r.Estado = (EstadoDocumento)it.estado;
                r.estadonom = Enum.IsDefined(typeof(EstadoDocumento), (int)it.estado) ? ((EstadoDocumento)it.estado).ToString() : it.estado.ToString();
                r.OrdenPadre = it.ordenpadre;
                r.descripcion = it.detalle;
                r.iva = it.piva;
                r.nomarticulo = it.articulo?.nombre ?? (it.articuloID != null && nombres.TryGetValue(it.articuloID, out var n) ? n : null);
                if (doc != null)
                {
                    r.Tipo = doc.tipo;
                    r.Numero = doc.numero;
                    r.NumExterno = doc.numexterno;
                    r.fecha = doc.fecha;
                    r.clienteID = doc.terceroID1;
                    r.tiponumeropedido = $"{doc.tipo}-{doc.numero}";
                }
                EntityMapper.Set(r, "itart", it);
                r.itartID = it.id;
                results.Add(r);
            }
            if (detach && dc != null)
                foreach (var it in items) dc.Entry(it).State = EntityState.Detached;
            return results;
        }
    }
}
