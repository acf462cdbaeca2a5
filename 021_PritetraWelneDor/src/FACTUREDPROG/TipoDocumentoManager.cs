using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor.FACTUREDPROG;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Sales.Document.Aplication
{
    /// <summary>A dispatch-remission document type and the order type its remissions are made from.</summary>
    public class TipoDocumentoDespachoResult
    {
        /// <summary>The document type (tipodoc.codigo).</summary>
        public string TipodocumentoID { get; set; }
        /// <summary>For a dispatch remission type: the type of the orders its remissions point to (docrela1).</summary>
        public string TipodocumentoIDrst { get; set; }
    }

    /// <summary>A line of an order with the reference that took it into another document.</summary>
    public class ItartReferenciaResult
    {
        public int id { get; set; }
        public int documentID { get; set; }
        /// <summary>TiposReferenciaImportacion code: VentaPrograma when a programme (pre-)invoice line points to this line; null otherwise.</summary>
        public string TipoReferencia { get; set; }
    }

    /// <summary>An order with its document type and its lines' references, as the programme billing filters orders.</summary>
    public class PedidoVentaMovDocResult : PedidoVentaResult
    {
        public string TipodocumentoID { get; set; }
        public List<ItartReferenciaResult> itartPedidoVentaResult { get; set; } = new List<ItartReferenciaResult>();
    }

    /// <summary>
    /// The document types the loyalty-programme billing starts from (BillingRedemptionLoyaltyProgramManager,
    /// view Pendients): dispatch remission types, sales-order types, and the orders with or without
    /// movement documents (remissions made from them).
    /// </summary>
    public class TipoDocumentoManager
    {
        private readonly ERPContext DC;
        private readonly UnitOfWorkEF UoW;

        public TipoDocumentoManager(UnitOfWorkEF uow)
        {
            UoW = uow;
            DC = uow.DC;
        }

        /// <summary>
        /// Active document types of class "remission for dispatch of a sales order", each with the
        /// order type its remissions point to (read from the remissions already made: one result per
        /// remission type and order type; a type with no remission yet gives TipodocumentoIDrst null).
        /// </summary>
        public async Task<List<TipoDocumentoDespachoResult>> GetRemisionDeDespachoTiposDocAsync()
        {
            string clase = ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo;
            var tipos = await DC.tipodoc.Where(t => t.clasedoc == clase && !t.inactivo).Select(t => t.codigo).ToListAsync().ConfigureAwait(false);
            var pares = await (from r in DC.documento
                               join p in DC.documento on r.docrela1ID equals p.id
                               where tipos.Contains(r.tipo)
                               select new { r.tipo, tipoPedido = p.tipo }).Distinct().ToListAsync().ConfigureAwait(false);
            var result = new List<TipoDocumentoDespachoResult>();
            foreach (var tipo in tipos)
            {
                var rst = pares.Where(p => p.tipo == tipo).Select(p => p.tipoPedido).ToList();
                if (rst.Count == 0)
                    result.Add(new TipoDocumentoDespachoResult { TipodocumentoID = tipo });
                else
                    result.AddRange(rst.Select(r => new TipoDocumentoDespachoResult { TipodocumentoID = tipo, TipodocumentoIDrst = r }));
            }
            return result;
        }

        /// <summary>Active sales-order document types (class Pedido).</summary>
        public async Task<List<TipoDocumentoDespachoResult>> GetPedidoVentaTiposDocAsync()
        {
            string clase = ClasesComprobante.Pedido.Codigo;
            return await DC.tipodoc.Where(t => t.clasedoc == clase && !t.inactivo)
                .Select(t => new TipoDocumentoDespachoResult { TipodocumentoID = t.codigo }).ToListAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Sales orders not cancelled that have movement documents (sinMovdoc false: some remission
        /// or invoice points to them through docrela1) or have none (sinMovdoc true), with their
        /// lines; a line gets TipoReferencia VentaPrograma when a line of a document of the programme
        /// pre-invoice or invoice types points to it (itartrID).
        /// </summary>
        public async Task<List<PedidoVentaMovDocResult>> GetPedidoVentaMovDocByTipoDespIdAsync(bool sinMovdoc)
        {
            string clase = ClasesComprobante.Pedido.Codigo;
            var pedidos = DC.documento.Where(d => !d.anulado && d.tipodoc.clasedoc == clase);
            pedidos = sinMovdoc
                ? pedidos.Where(d => !DC.documento.Any(m => m.docrela1ID == d.id && !m.anulado))
                : pedidos.Where(d => DC.documento.Any(m => m.docrela1ID == d.id && !m.anulado));
            var result = await pedidos.OrderBy(d => d.numero).Select(d => new PedidoVentaMovDocResult
            {
                documentID = d.id,
                tipo = d.tipo,
                numero = d.numero,
                fecha = d.fecha,
                terceroID = d.terceroID1,
                datosextra = d.datosextra,
                TipodocumentoID = d.tipo,
            }).ToListAsync().ConfigureAwait(false);

            var settings = new SalesCompanySettings(UoW);
            var tiposPrograma = new[] { settings.TipodocParaPreFacturarPedidos.Value, settings.TipodocParaFacturarPrefacturas.Value }
                .Where(t => !string.IsNullOrEmpty(t)).ToList();
            var ids = result.Select(r => r.documentID).ToList();
            var lineas = await DC.itart.Where(i => ids.Contains(i.documentID)).Select(i => new ItartReferenciaResult { id = i.id, documentID = i.documentID })
                .ToListAsync().ConfigureAwait(false);
            var lineaIds = lineas.Select(l => l.id).ToList();
            var referidas = await DC.itart.Where(i => i.itartrID != null && lineaIds.Contains(i.itartrID.Value) && tiposPrograma.Contains(i.documento.tipo))
                .Select(i => i.itartrID.Value).Distinct().ToListAsync().ConfigureAwait(false);
            foreach (var l in lineas)
            {
                if (referidas.Contains(l.id))
                    l.TipoReferencia = TiposReferenciaImportacion.VentaPrograma.codigo;
            }
            foreach (var r in result)
                r.itartPedidoVentaResult = lineas.Where(l => l.documentID == r.documentID).ToList();
            return result;
        }
    }
}

namespace Pritetra.WelneDor.FACTUREDPROG
{
    public partial class BillingRedemptionLoyaltyProgramManager
    {
        private ERP.Sales.Document.Aplication.TipoDocumentoManager __tipoDocumentoManager;

        /// <summary>The document types and orders the programme billing starts from, over this manager's unit of work.</summary>
        private ERP.Sales.Document.Aplication.TipoDocumentoManager _tipoDocumentoManager => __tipoDocumentoManager ??= new ERP.Sales.Document.Aplication.TipoDocumentoManager(UoW);
    }

    /// <summary>The programme's sales-invoice document type.</summary>
    public static class BizFvTipoDocumento
    {
        /// <summary>
        /// The document type programme sales are invoiced with (the company setting
        /// TipodocParaFacturarPrefacturas, e.g. FVND); null with a message when it is not set or
        /// cannot be read.
        /// </summary>
        public static string getFacturaVentaProDefaultTipodocID(out string errMsg)
        {
            errMsg = null;
            try
            {
                using (var uow = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    string tipodocID = new SalesCompanySettings(uow).TipodocParaFacturarPrefacturas.Value;
                    if (string.IsNullOrEmpty(tipodocID))
                        errMsg = "No se estableció un tipo de documento para facturar la venta de programa. Configúrelo en el submodulo de facturacion de redencion a programa";
                    return tipodocID;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return null;
            }
        }
    }
}
