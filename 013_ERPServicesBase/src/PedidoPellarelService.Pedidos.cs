using ERP.Constants;
using ERP.Core;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Services.Base
{
    /// <summary>
    /// The piece of PedidoPellarelService that its five GetPedidosPellarel overloads call and that the part
    /// lacks: the sales orders picked by the filters, one PedidoPellarel per order line, filled by the
    /// service's own Asignar* steps from the documents the line is linked to (itpedreladoccedi), and its
    /// event and state from SetEstadoDetalle.
    /// </summary>
    public partial class PedidoPellarelService
    {
        /// <summary>
        /// Pellarel records of the non-voided sales orders that match every given filter (a null filter is not
        /// applied): order date from <paramref name="fecha"/> to <paramref name="fecha2"/> (whole days), type,
        /// number, id, external number, and the line state <paramref name="estado"/>.
        /// </summary>
        private IEnumerable<PedidoPellarel> GetPedidosPellarelFinal(DateTime? fecha, DateTime? fecha2, string tipo = null, string numero = null, long? id = null, string numexterno = null, EstadoDocumento? estado = null)
        {
            IQueryable<documento> query = OC.documento
                .Include(d => d.itarts).ThenInclude(it => it.devolcausal)
                .Where(d => !d.anulado && d.tipodoc.clasedoc == ClasesComprobante.Pedido.Codigo);

            if (fecha.HasValue)
            {
                DateTime desde = fecha.Value.Date;
                query = query.Where(d => d.fecha >= desde);
            }
            if (fecha2.HasValue && fecha2.Value.Date < DateTime.MaxValue.Date)
            {
                DateTime hastaExcl = fecha2.Value.Date.AddDays(1);
                query = query.Where(d => d.fecha < hastaExcl);
            }
            if (!string.IsNullOrEmpty(tipo))
                query = query.Where(d => d.tipo == tipo);
            if (!string.IsNullOrEmpty(numero))
                query = query.Where(d => d.numero == numero);
            if (id.HasValue)
            {
                long docID = id.Value;
                query = query.Where(d => d.id == docID);
            }
            if (!string.IsNullOrEmpty(numexterno))
                query = query.Where(d => d.numexterno == numexterno);

            List<documento> pedidos = query.ToList();

            var lineas = pedidos
                .SelectMany(p => p.itarts.OrderBy(it => it.orden), (pedido, it) => new { pedido, it })
                .Where(l => !estado.HasValue || l.it.estado == (short)estado.Value)
                .ToList();

            // The documents the lines are linked to are loaded once, with their lines and third party, for the
            // Asignar* steps, which search them in memory.
            var relaciones = lineas
                .Select(l => UOW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(l.it.id))
                .Where(r => r != null)
                .ToList();
            OrdenesComprasPedidos = DocumentosDeLineas(relaciones.Select(r => r.itordcompraID));
            RemisionesRecepcionOrdenCompraPedidos = DocumentosDeLineas(relaciones.Select(r => r.itremicompraID));
            ComprasPedidos = DocumentosDeLineas(relaciones.Select(r => r.itcompraID));
            RemisionesDespachoPedidos = DocumentosDeLineas(relaciones.Select(r => r.itremidespID));

            var articulosIDs = lineas.Select(l => l.it.articuloID).Distinct().ToList();
            ProvArts = OC.provart.Include(p => p.tercero)
                .Where(p => articulosIDs.Contains(p.articuloID))
                .ToList();

            var resultado = new List<PedidoPellarel>();
            foreach (var linea in lineas)
            {
                var pedido = linea.pedido;
                var it = linea.it;
                var pedidoPellarel = new PedidoPellarel
                {
                    NumeroPedido = string.IsNullOrEmpty(pedido.numexterno) ? pedido.numero : pedido.numexterno,
                    Orden = it.orden,
                    Cantidad = it.cantidad ?? 0,
                };

                // The steps follow the order's course (purchase order, reception, purchase invoice, dispatch), so
                // the furthest document reached gives the document type, number, value and quantity.
                AsignarOrdenCompra(pedidoPellarel, it);
                AsignarRemisionRecepcionCompra(pedidoPellarel, it);
                AsignarCompra(pedidoPellarel, it);
                AsignarRemisionDespachoPedido(pedidoPellarel, it);
                SetNitProveedorConProvartCuandoVacio(pedidoPellarel, it.articuloID);

                SetEstadoDetalle(it.estado, pedido, pedidoPellarel, it.devolcausal?.codigo, it.causalcancelacion, null);
                AsignarDevolucionRemisionDespacho(pedidoPellarel, null, pedido, it);

                resultado.Add(pedidoPellarel);
            }

            return resultado;
        }

        /// <summary>The documents (with their lines and third party) that hold any of the given line ids.</summary>
        private List<documento> DocumentosDeLineas(IEnumerable<int?> itartIDs)
        {
            var ids = itartIDs.Where(i => i.HasValue).Select(i => i.Value).Distinct().ToList();
            if (ids.Count == 0)
                return new List<documento>();

            return OC.documento
                .Include(d => d.itarts)
                .Include(d => d.tercero)
                .Where(d => d.itarts.Any(it => ids.Contains(it.id)))
                .ToList();
        }
    }
}
