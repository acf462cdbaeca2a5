/*
 * Builds the order lists shown by the loyalty programme billing views. For the pending view, it
 * gets two order sets from the document type manager and merges them. It drops any order that
 * already has a programme sale reference line. It keeps an order when its document type matches a
 * dispatch remission type or, if no remission types exist, a sales order type. For the in-process
 * view, it finds the default programme invoice type and reads open documents of that type from the
 * data context. Any other view value returns an empty list.
 */
using AppEFCore.Comunications.Logic;
using Microsoft.Data.SqlClient;
using Fennetix.Common.Core;
using Fennetix.Common.Core.Utils;
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.Common.WebApi.Client;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Core;
using ERP.Entities.Core.Enums;
using ERP.Entities.Document;
using ERP.Entities.Inventory;
using ERP.Entities.Inventory.Parameters;
using ERP.Entities.Parameters;
using ERP.Entities.Results;
using ERP.Entities.Results.Admin;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CollectionSales;
using ERP.Entities.Results.Document;
using ERP.Sales.Document.Aplication;
using ERP.Sales.Document.Entities;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace Pritetra.WelneDor.FACTUREDPROG
{
    public partial class BillingRedemptionLoyaltyProgramManager
    {
        #region Obtener Facturaciones redención-venta1 programa de fidelización

        /// <summary>
        /// Each call returns a new list. Matches from the first order set (the false call) come
        /// first, then matches from the second set (the true call), each in the order the manager
        /// returns them.
        /// </summary>
        public async Task<List<ERP.Entities.Results.Document.PedidoVentaResult>> PF_getBillingRedemptionLoyaltyProgram(ERP.Constants.BillingRedemptionLoyaltyProgramStatusView billingRedemptionLoyaltyProgramStatusView)
        {
            var pedidoRDespachoResults = new List<ERP.Entities.Results.Document.PedidoVentaResult>();

            switch (billingRedemptionLoyaltyProgramStatusView)
            {
                case ERP.Constants.BillingRedemptionLoyaltyProgramStatusView.Pendients:
                    #region Obtener pedidos con despacho, pedidos de venta tipo documento programa de fidelización, pedidos sin uso (aprobado) 

                    // Remission types are read once and used by both passes. Whether this list is
                    // empty decides which matching rule applies to both order sets.
                    var remisionesDeDespacho = await _tipoDocumentoManager
                            .GetRemisionDeDespachoTiposDocAsync().ConfigureAwait(false);

                    #region Pedidos con movdoc y sin referencia importación

                    var pedidosConMovdocByTipoDespId = await _tipoDocumentoManager
                        .GetPedidoVentaMovDocByTipoDespIdAsync(false).ConfigureAwait(false);

                    if (remisionesDeDespacho.Count() > 0)
                    {
                        foreach (var itPedido in pedidosConMovdocByTipoDespId)
                        {
                            // An order is skipped when any of its lines has the programme sale
                            // reference type. If the line list is null, the null-conditional gives
                            // a null count, null > 0 is false, and so the order is not skipped and
                            // goes on to the type check.
                            if (itPedido.itartPedidoVentaResult?.Where(t => t.TipoReferencia == TiposReferenciaImportacion.VentaPrograma.codigo).Count() > 0)
                                continue;

                            // Matching uses the remission's TipodocumentoIDrst field. For example,
                            // an order whose TipodocumentoID is X is kept when any remission row
                            // has TipodocumentoIDrst equal to X.
                            if (remisionesDeDespacho.Where(t => t.TipodocumentoIDrst == itPedido.TipodocumentoID).FirstOrDefault() != null)
                                pedidoRDespachoResults.Add(itPedido);
                        }
                    }

                    //si no hay remisiones de despacho
                    else
                    {
                        // This branch runs only when there are no remission types. Sales order
                        // types are fetched and matched on their own TipodocumentoID. If that list
                        // is also empty, nothing from this set is added.
                        var pedidosVenta = await _tipoDocumentoManager
                        .GetPedidoVentaTiposDocAsync().ConfigureAwait(false);

                        if (pedidosVenta.Count() > 0)
                        {
                            foreach (var itPedido in pedidosConMovdocByTipoDespId)
                            {
                                if (itPedido.itartPedidoVentaResult?.Where(t => t.TipoReferencia == TiposReferenciaImportacion.VentaPrograma.codigo).Count() > 0)
                                    continue;

                                if (pedidosVenta.Where(t => t.TipodocumentoID == itPedido.TipodocumentoID).FirstOrDefault() != null)
                                    pedidoRDespachoResults.Add(itPedido);
                            }
                        }
                    }
                    #endregion

                    #region Pedidos sin movdoc
                    // The second set goes through the same skip and match rules. Its matches are
                    // appended after those of the first set.
                    var pedidosSinMovdocByTipoDespId = await _tipoDocumentoManager
                        .GetPedidoVentaMovDocByTipoDespIdAsync(true).ConfigureAwait(false);

                    if (remisionesDeDespacho.Count() > 0)
                    {
                        foreach (var itPedido in pedidosSinMovdocByTipoDespId)
                        {
                            if (itPedido.itartPedidoVentaResult?.Where(t => t.TipoReferencia == TiposReferenciaImportacion.VentaPrograma.codigo).Count() > 0)
                                continue;

                            if (remisionesDeDespacho.Where(t => t.TipodocumentoIDrst == itPedido.TipodocumentoID).FirstOrDefault() != null)
                                pedidoRDespachoResults.Add(itPedido);
                        }
                    }

                    //si no hay remisiones de despacho
                    else
                    {
                        // The sales order types are fetched again here because the earlier fetch
                        // lives only inside the first else block. With no remission types, this
                        // query runs once per pass.
                        var pedidosVenta = await _tipoDocumentoManager
                        .GetPedidoVentaTiposDocAsync().ConfigureAwait(false);

                        if (pedidosVenta.Count() > 0)
                        {
                            foreach (var itPedido in pedidosSinMovdocByTipoDespId)
                            {
                                if (itPedido.itartPedidoVentaResult?.Where(t => t.TipoReferencia == TiposReferenciaImportacion.VentaPrograma.codigo).Count() > 0)
                                    continue;

                                if (pedidosVenta.Where(t => t.TipodocumentoID == itPedido.TipodocumentoID).FirstOrDefault() != null)
                                    pedidoRDespachoResults.Add(itPedido);
                            }
                        }
                    }

                    #endregion
                    #endregion

                    break;

                // The in-process view does not use the order sets above. It reads programme
                // invoices straight from the documents.
                case ERP.Constants.BillingRedemptionLoyaltyProgramStatusView.InProcess:
                    #region Obtener pedidos tipo documentos factura programa de fidelización en proceso
                    string errMsg;
                    // The error message is not checked. A null or empty type ID makes the helper
                    // return an empty list.
                    var fvProDefaultTipodocID = BizFvTipoDocumento.getFacturaVentaProDefaultTipodocID(out errMsg); //ej. FVND
                    pedidoRDespachoResults = await getPedidosFactuProgPendientes(fvProDefaultTipodocID);
                    break;
                    #endregion

            }

            // View values with no matching case skip the switch and return the empty list created
            // at the start.
            return pedidoRDespachoResults;
        }

        /// <summary>
        /// Programme invoices still in process: documents of the given type (the default programme
        /// invoice type) that are neither cancelled nor posted yet, newest number first, with the
        /// same header data the other billing views list.
        /// </summary>
        private async Task<List<ERP.Entities.Results.Document.PedidoVentaResult>> getPedidosFactuProgPendientes(string tipodocID)
        {
            // Without a type there is nothing to filter on, so the query is skipped and an empty
            // list, not null, is returned.
            if (string.IsNullOrEmpty(tipodocID))
                return new List<ERP.Entities.Results.Document.PedidoVentaResult>();
            // EF Core runs the filter, ordering and projection as a database query. The client
            // name and programme name are read through navigation properties. The estado value is
            // cast to int for the result.
            return await DC.documento
                .Where(d => d.tipo == tipodocID && !d.anulado && d.estado != (short)EstadoDocumento.Imputado)
                .OrderByDescending(d => d.numero)
                .Select(d => new ERP.Entities.Results.Document.PedidoVentaResult
                {
                    documentID = d.id,
                    tipo = d.tipo,
                    numero = d.numero,
                    numexterno = d.numexterno,
                    fecha = d.fecha,
                    terceroID = d.terceroID1,
                    nomcliente = d.tercero.nombrecompleto,
                    estadodoc = (int)d.estado,
                    FideProgramaID = d.fideprogramaID,
                    NomFidePrograma = d.fideprograma.nombre,
                    datosextra = d.datosextra,
                    despachodirecto = d.despachodirecto,
                    vrsubtotal = d.vrsubtotal,
                    vriva = d.vriva,
                    vrtotal = d.vrtotal
                })
                .ToListAsync();
        }
        #endregion
    }
}
