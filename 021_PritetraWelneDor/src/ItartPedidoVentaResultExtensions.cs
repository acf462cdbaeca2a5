/*
 * Builds the rows for a batch of order lines with a fixed number of queries, not one query per
 * line. The document fields, article names and warehouse names for all lines are fetched up front
 * and kept in dictionaries. A first pass creates one result per line from those lookups. A second
 * pass, grouped by document, then links parents and attaches extra data. The parent link has to
 * wait for that second pass because a parent line can come after its child in line order.
 */
using ERP.Constants;
using ERP.Core.DatosExtra;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Fennetix.Common.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Order lines (itart) as the loyalty-program and points billing screens list them: called by
    /// BillingRedemptionLoyaltyProgramManager and PointsRedemptionBillingManager on lines read with
    /// the item repository (GetItartPedidoVentaResultsFromItarts).
    /// </summary>
    public static class ItartPedidoVentaResultExtensions
    {
        /// <summary>
        /// One result per line, in document and line order, filled the way the dispatch management
        /// fills it (CEDI/GestionDespachoPedido): article and warehouse names and the document's
        /// number, type, date and customer are read once from the context; each line's parent line
        /// (OrdenPadre) is linked within its document; the line's and the order's Cyrivik extra data
        /// are copied into ItartPedidoCyrivikExtraResult (empty objects when none are stored).
        /// With entidadCompleta the line entity itself goes into ItartFull.
        /// </summary>
        public static List<ItartPedidoVentaResult> GetItartPedidoVentaResultsFromItarts(this IEnumerable<itart> itarts, ERPContext dc, bool entidadCompleta)
        {
            // A null sequence is handled like an empty one and yields an empty list. The lines are
            // turned into a list once because they are read four more times below.
            var lines = (itarts ?? Enumerable.Empty<itart>()).ToList();
            var docIds = lines.Select(t => t.documentID).Distinct().ToList();
            // Lines with no article or no warehouse are left out of the key lists. Their names are
            // settled later in the initializer instead.
            var artIds = lines.Select(t => t.articuloID).Where(a => a != null).Distinct().ToList();
            var bodIds = lines.Select(t => t.bodegaID).Where(b => b != null).Distinct().ToList();

            // docIds holds no repeats, but ToDictionary still throws if two documento rows come
            // back with the same id. A line whose document is not found gets null in every
            // document field and default for fecha.
            var docs = dc.documento.Where(d => docIds.Contains(d.id))
                .Select(d => new { d.id, d.numero, d.tipo, d.fecha, d.terceroID1, d.numexterno, d.datosextra })
                .ToList().ToDictionary(d => d.id);
            // Grouping before ToDictionary keeps duplicate ids from throwing. If two article rows
            // share an id, the first detail read wins.
            var arts = dc.articulo.Where(a => artIds.Contains(a.id)).Select(a => new { a.id, a.detalle }).ToList()
                .GroupBy(a => a.id).ToDictionary(g => g.Key, g => g.First().detalle);
            // Warehouses are matched on codigo, which is the value a line keeps in bodegaID.
            var bods = dc.bodega.Where(b => bodIds.Contains(b.codigo)).Select(b => new { b.codigo, b.nombre }).ToList()
                .GroupBy(b => b.codigo).ToDictionary(g => g.Key, g => g.First().nombre);

            var results = new List<ItartPedidoVentaResult>();
            // Results come out grouped by document and, inside a document, in ascending orden.
            foreach (var it in lines.OrderBy(t => t.documentID).ThenBy(t => t.orden))
            {
                docs.TryGetValue(it.documentID, out var doc);
                var estado = (EstadoDocumento)it.estado;
                // nomarticulo falls back to the line's own detalle when the article is not found,
                // while nombodega becomes null. DiasEstadoActual counts whole calendar days, so a
                // state set late three days ago gives 3, and an unset fechaestado gives 0.
                // vringresopuntos and originalvringresopuntos start out equal. tiponumeropedido
                // joins type and number with " - ".
                results.Add(new ItartPedidoVentaResult
                {
                    id = it.id,
                    itemID = it.id,
                    itartID = it.id,
                    itart = it,
                    documentID = it.documentID,
                    articuloID = it.articuloID,
                    nomarticulo = it.articuloID != null && arts.TryGetValue(it.articuloID, out var nomart) ? nomart : it.detalle,
                    bodegaID = it.bodegaID,
                    nombodega = it.bodegaID != null && bods.TryGetValue(it.bodegaID, out var nombod) ? nombod : null,
                    descripcion = it.detalle,
                    cantidad = it.cantidad.GetValueOrDefault(),
                    cantidadpres = it.cantidadpres,
                    cantidadsugerida = it.cantidadsugerida.GetValueOrDefault(),
                    presentacion = it.presentacion,
                    datosextra = it.datosextra,
                    DespachoDirecto = it.despachodirecto.GetValueOrDefault(),
                    Estado = estado,
                    estadonom = ConstantsHelper.GetDescription(estado),
                    estadoproceso = it.estadoproceso,
                    DiasEstadoActual = it.fechaestado == default ? 0 : (int)(DateTime.Now.Date - it.fechaestado.Date).TotalDays,
                    orden = it.orden,
                    OrdenPadre = it.ordenpadre,
                    iva = it.iva,
                    piva = it.piva,
                    vriva = it.vriva,
                    vrunit = it.vrunit,
                    vrprecio = it.vrprecio,
                    vrsubtotal = it.vrsubtotal,
                    vrtotal = it.vrtotal,
                    vrcosto = it.vrcosto,
                    vrcostototal = it.vrcostototal,
                    vringresopuntos = it.vringresoredepunto.GetValueOrDefault(),
                    originalvringresopuntos = it.vringresoredepunto.GetValueOrDefault(),
                    listprecioID = it.listprecioID,
                    clienteID = doc?.terceroID1,
                    fecha = doc?.fecha ?? default,
                    Numero = doc?.numero,
                    NumExterno = doc?.numexterno,
                    Tipo = doc?.tipo,
                    tiponumeropedido = doc == null ? null : doc.tipo + " - " + doc.numero,
                    PedidoVentaResult = new PedidoVentaResult { documentID = it.documentID, tipo = doc?.tipo, numero = doc?.numero, datosextra = doc?.datosextra },
                    ItartFull = entidadCompleta ? it : null,
                });
            }

            // This pass runs only after every result exists, so a parent is found even when it
            // comes later in the list than its child.
            foreach (var porDoc in results.GroupBy(r => r.documentID))
            {
                foreach (var itPedResult in porDoc)
                {
                    // The parent is looked up by orden among the lines of the same document that
                    // were passed in. If several lines share that orden the first one wins, and if
                    // none does the link stays null.
                    if (itPedResult.OrdenPadre != null)
                        itPedResult.ItartPedidoVentaPadreResult = porDoc.FirstOrDefault(t => t.orden == itPedResult.OrdenPadre);

                    // FindObject can return null, so empty instances stand in. That way CloneTo
                    // below always has an object to copy.
                    var itDatEx = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itPedResult.datosextra) ?? new ItartPedidoVentaCyrivikDatosExtra();
                    var ped = DatosExtraHelper.FindObject<PedidoVentaCyrivikDatosExtra>(itPedResult.PedidoVentaResult.datosextra) ?? new PedidoVentaCyrivikDatosExtra();
                    itPedResult.ItartPedidoCyrivikExtraResult = itDatEx.CloneTo<ItartPedidoCyrivikDatosExtraResult>();
                    // This line depends on the line above, which creates the object it writes
                    // into.
                    itPedResult.ItartPedidoCyrivikExtraResult.PedidoCyrivikDatosExtraResult = ped.CloneTo<PedidoCyrivikDatosExtraResult>();
                    // Nit_Tercero is taken from the line's extra data, not from the order's.
                    itPedResult.ItartPedidoCyrivikExtraResult.Nit_Tercero = itDatEx.Nit_TerceroPasivoPtos;
                }
            }
            return results;
        }
    }
}
