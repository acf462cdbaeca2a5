/*
 * Validates the lines of the given sales orders and turns them into pre-invoice documents. It
 * loads the lines of those orders once and collects price and cost problems into ErrorValidations;
 * any problem stops the run before anything is written. The remaining lines are filtered by
 * program and document type and grouped per order. Each order is split into billing targets, taken
 * either from the distribution in its extra data or from the loyalty program's client. Orders
 * sharing a target become one pre-invoice, built with its own unit of work and transaction, with
 * cloned lines scaled by the target's factor.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.Core.Result;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Context;
using ERP.Entities.Results.Document;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static ERP.Constants.Constants;

namespace Pritetra.WelneDor.FACTUREDPROG
{
    public partial class BillingRedemptionLoyaltyProgramManager
    {
        public async Task Process(List<PedidoVentaResult> pedidosPrefacturaRequeridaResults, List<string>? tipoDocumentoCodigosRequeridos, List<int>? fideProgramaIds = null)
        {
            // Reset so the count reflects only this call; it grows by one after each committed
            // pre-invoice.
            this.ProcessedDocsCount = 0;

            var pedidoIds = pedidosPrefacturaRequeridaResults.Select(t => t.documentID).ToList();

            // Materialized with ToList, so the validation and grouping below run in memory over
            // this single projection; the document-level fields repeat on every line of the same
            // order.
            var itartsResult = DC.itart
                                .Where(it => pedidoIds.Contains(it.documentID))
                                .Select(it => new
                                {
                                    it.id,
                                    it.documentID,
                                    it.articuloID,
                                    it.vrcostototal,
                                    it.vrtotal,
                                    it.documento.fideprogramaID,
                                    pedidoDatosExtra = it.documento.datosextra,
                                    nomarticulo = it.articulo.detalle,
                                    doctipo = it.documento.tipo,
                                    docnumero = it.documento.numero,
                                    artfacturarconpreciokit = it.articulo.facturarconpreciokit,
                                    it.tipoit,
                                    it.orden,
                                    it.ordenpadre
                                }).ToList();

            // A fresh list per call, so a caller can inspect it after the method returns to see
            // why no documents were created.
            this.ErrorValidations = new List<string>();

            foreach (var item in itartsResult)
            {
                if (item.vrcostototal == 0)
                {
                    this.ErrorValidations.Add(@$"El artículo {item.articuloID}-{item.nomarticulo} del documento {item.doctipo}-{item.docnumero} no tiene un costo válido");
                }

                // Because of the else, a line that matches this branch skips the parent/component
                // checks below even if it has an ordenpadre.
                if (item.vrtotal == 0 && item.tipoit == 1 && item.artfacturarconpreciokit)
                {
                    this.ErrorValidations.Add(@$"El artículo {item.articuloID}-{item.nomarticulo} del documento {item.doctipo}-{item.docnumero} no tiene precio de venta y es un kit de venta que se factura tomando el precio directamente del KIT");
                }
                else if (item.ordenpadre != null)
                {
                    // The parent is the line in the same order whose orden equals this line's
                    // ordenpadre; SingleOrDefault also throws if two lines share that orden.
                    var itPadre = itartsResult.SingleOrDefault(t => t.documentID == item.documentID && t.orden == item.ordenpadre);

                    if (itPadre == null)
                    {
                        // A missing parent is treated as broken data and aborts the whole call
                        // instead of being collected as a validation message.
                        throw new ApplicationException($"No se encontró el item padre para el item de pedido: {item.id}, ordenPadre: {item.ordenpadre}, pedido: {item.doctipo}-{item.docnumero} ");
                    }

                    if (item.vrtotal == 0 && !itPadre.artfacturarconpreciokit)
                    { // El componente no tiene precio e item padre NO se factura con precio del KIT (Se factura con precio de componentes)
                        this.ErrorValidations.Add(@$"El artículo {item.articuloID}-{item.nomarticulo} del documento {item.doctipo}-{item.docnumero} no tiene precio de venta y es componente de un kit");
                    }
                    else if (item.vrtotal > 0 && itPadre.artfacturarconpreciokit)
                    { // Si el componente sí tiene precio pero componente se factura con el precio del KIT, entonces genera un error de configuración
                        this.ErrorValidations.Add(@$"El artículo {item.articuloID}-{item.nomarticulo} del documento {item.doctipo}-{item.docnumero} no puede tener precio de venta porque es componente de un kit que se factura tomando directamente el precio del KIT");
                    }
                }
            }

            // Validation covers every loaded line before the filters apply, so a bad line in an
            // order the filters would drop still blocks the run.
            if (this.ErrorValidations.Any())
            {
                return;
            }

            // A null or empty filter list means no filtering; when program ids are given, lines
            // whose order has no fideprogramaID are dropped. Both filters test order-level fields,
            // so an order's lines are kept or dropped together.
            var filteredItartsResult = itartsResult
                                        .Where(t => fideProgramaIds == null || !fideProgramaIds.Any() || (t.fideprogramaID.HasValue && fideProgramaIds.Contains(t.fideprogramaID.Value)))
                                        .Where(t => tipoDocumentoCodigosRequeridos == null || !tipoDocumentoCodigosRequeridos.Any() || tipoDocumentoCodigosRequeridos.Contains(t.doctipo))
                                        .ToList();

            // Despite the name, the key is the order's documentID, giving one group per order.
            var groupedDocsByFideProgramaID = filteredItartsResult
                                                .GroupBy(t => t.documentID)
                                                .ToList();

            string? fvPreFacturaTipodocID = null;
            var salesCompanySettings = new ERP.Core.SalesCompanySettings(this.UoW);
            // The document type for pre-invoices comes from the company sales settings and is
            // checked before any document is created.
            fvPreFacturaTipodocID = salesCompanySettings.TipodocParaPreFacturarPedidos!.Value;

            if (string.IsNullOrEmpty(fvPreFacturaTipodocID))
            {
                throw new ArgumentNullException($"fvPreFacturaTipodocID", "No se estableció un tipo de documento para pre-facturas. Configúrelo en el submodulo de facturacion de redencion a programa");
            }

            // The last tuple element holds the order's documentID and is later matched against the
            // group keys above.
            var listFactura = new List<(string terceroID, string? codCentroCosto, int fideprogramaID, decimal factor, int originalItPedidoID)>();

            foreach (var itGroupPedido in groupedDocsByFideProgramaID)
            {
                var documentId = itGroupPedido.Key;

                // Any line of the group serves here because the fields read from it come from the
                // shared order.
                var pedidoVenta = itGroupPedido.First();

                var pedidoVentaValemasDatosExtra = DatosExtraHelper
                                                    .FindObject<PedidoVentaValemasDatosExtra>(pedidoVenta.pedidoDatosExtra);

                if (!pedidoVenta.fideprogramaID.HasValue)
                {
                    throw new ApplicationException("No se especificó un IdPrograma válido en los datos extra del pedido de valemas");
                }

                // Each distribution entry becomes a separate target with its own factor. For
                // example, entries with factors 0.6 and 0.4 produce two targets for the same
                // order, so its lines end up on two pre-invoices.
                if (pedidoVentaValemasDatosExtra.DistribucionFacturacion.Any())
                {
                    foreach (var distribucionFacturacionDatosExtra in pedidoVentaValemasDatosExtra.DistribucionFacturacion)
                    {
                        if (string.IsNullOrEmpty(distribucionFacturacionDatosExtra.TerceroID))
                        {
                            throw new ApplicationException($"No se especificó un TerceroId para la prefactura en los datosExtra de Pellarel para el pedido (documento.id): {documentId}, programaId(fideprograma.id): {pedidoVenta.fideprogramaID}, factor: {distribucionFacturacionDatosExtra.Factor} ");
                        }

                        if (string.IsNullOrEmpty(distribucionFacturacionDatosExtra.CodCentroCosto))
                        {
                            throw new ApplicationException($"No se especificó un {nameof(distribucionFacturacionDatosExtra.CodCentroCosto)} para la prefactura en los datosExtra de Pellarel para el pedido (documento.id): {documentId}, programaId(fideprograma.id): {pedidoVenta.fideprogramaID}, factor: {distribucionFacturacionDatosExtra.Factor} ");
                        }

                        listFactura.Add((distribucionFacturacionDatosExtra.TerceroID, distribucionFacturacionDatosExtra.CodCentroCosto, pedidoVenta.fideprogramaID!.Value, distribucionFacturacionDatosExtra.Factor, documentId));
                    }
                }
                else
                {
                    // With no distribution, the whole order goes to the program's client with
                    // factor 1 and no cost center.
                    var fideProgramaResult = UoW.FideProgramaRepo.GetById(pedidoVenta.fideprogramaID!.Value);

                    if (fideProgramaResult == null)
                    {
                        throw new ArgumentNullException(@$"fideprograma", $"No se encontró el Id de programa: {pedidoVenta.fideprogramaID} en el catalogo de programas de fidelización");
                    }

                    listFactura.Add((fideProgramaResult.clienteID, null, pedidoVenta.fideprogramaID!.Value, 1, documentId));
                }
            }

            // Targets with equal tercero, cost center, factor and program are merged. For example,
            // two orders billed to the same program client at factor 1 yield one pre-invoice
            // holding the lines of both.
            var groupedPrefacturaDocsByFideProgramaID = listFactura
                                                        .GroupBy(t => new { t.terceroID, t.codCentroCosto, t.factor, t.fideprogramaID })
                                                        .ToList();

            foreach (var itPrefactura in groupedPrefacturaDocsByFideProgramaID)
            {
                var factor = itPrefactura.Key.factor;
                var prefacturaTerceroID = itPrefactura.Key.terceroID;
                var fideProgramaId = itPrefactura.Key.fideprogramaID;
                var codCentroCosto = itPrefactura.Key.codCentroCosto;

                // Checked in the database before any work on this group starts, so an unknown
                // tercero throws before its document is built.
                var terceroPrefacturaExists = DC.tercero.Any(t => t.id == prefacturaTerceroID);

                if (!terceroPrefacturaExists)
                {
                    throw new ApplicationException($@"No se encontró un tercero en la base de datos con la identificación: {prefacturaTerceroID}");
                }

                var itPedidosRelacionadosParaPrefacturaIds = new List<int>();

                // Gathers the ids of the filtered lines of every order merged into this
                // pre-invoice.
                foreach (var itemPedido in itPrefactura)
                {
                    var itemsFiltered = groupedDocsByFideProgramaID.Where(t => t.Key == itemPedido.originalItPedidoID).ToList();

                    foreach (var itemFiltered in itemsFiltered)
                    {
                        foreach (var item in itemFiltered)
                        {
                            itPedidosRelacionadosParaPrefacturaIds.Add(item.id);
                        }
                    }
                }

                // Each pre-invoice gets its own unit of work and transaction, so documents
                // committed in earlier iterations stay saved if a later one throws.
                using var uowNew = DelegateCreateUoW();

                // The lines are reloaded through the new context so the cloning and status changes
                // work with entities tracked by uowNew.
                var itartsResultRelacionados = uowNew.DC.itart
                                         .Include(t => t.documento)
                                         .Where(it => itPedidosRelacionadosParaPrefacturaIds.Contains(it.id))
                                         .ToList();

                using var dbTrans = uowNew.DC.Database.BeginTransaction();

                // Single throws if the configured code is missing or appears on more than one
                // document type.
                var ct = uowNew.TipoDocRepo.GetQuery()
                                    .Include(t => t.tarete)
                                    .Include(t => t.fpago)
                                    .Single(t => t.codigo == fvPreFacturaTipodocID);

                // The program is read through the outer unit of work; its ccostoID becomes the
                // document's cost center.
                var fideProgramaResult = UoW.FideProgramaRepo.GetById(fideProgramaId);

                var documento = new documento();

                // The new document is registered with the repository before its type and header
                // fields are set.
                uowNew.DocumentoRepo.Add(documento);

                documento.tipodoc = ct;

                var currentDateNew = uowNew.DC.GetDateTime();
                SalesDocument docSalesTypeNew = SalesDocumentFactory.Create(documento, uowNew, this.DelegateCreateUoW, false);

                // The number is the document type's consec left-padded with zeros to 10
                // characters; for example, consec 42 gives "0000000042".
                documento.numero = ct.consec!.ToString().PadLeft(10, '0');
                docSalesTypeNew.SetFecha(currentDateNew);
                docSalesTypeNew.SetCliente(prefacturaTerceroID!);
                docSalesTypeNew.SetCcosto(fideProgramaResult!.ccostoID);
                docSalesTypeNew.Documento.fideprogramaID = fideProgramaResult.id;
                docSalesTypeNew.Documento.areadatosID = ct.areadatosID;
                docSalesTypeNew.ReasignarOrdenIts = false;

                // The cost-center note is added only for a real split: a code is present and the
                // factor differs from 1.
                if (!string.IsNullOrEmpty(codCentroCosto) && factor != 1)
                {
                    docSalesTypeNew.Documento.observac = "Distribución con el codCentroCosto Pellarel: " + codCentroCosto;
                }

                // The pre-invoiced status is recorded first and the saved status after it, both
                // with the same adjusted timestamp.
                WorkFlowHelper.ChangeStatusFactuPrograDocument(uowNew.DC, documento, ERP.Constants.EstadoDocumento.PreFacturado, uowNew.DC.CurrentUser, "Pedido prefacturado", uowNew.DC.GetDateTimeWithElapsedTime(-1));

                docSalesTypeNew.SetImpuestosCliente();

                docSalesTypeNew.SetReteFuente(ct.tareteID);

                WorkFlowHelper.ChangeStatusDocument(uowNew.DC, documento, ERP.Constants.EstadoDocumento.Guardado, uowNew.DC.CurrentUser, null, uowNew.DC.GetDateTimeWithElapsedTime(-1));

                // Maps each original line id to its parent's original line id. The clones get new
                // orden values, so parents are matched by original id instead.
                var itartPedOrderParenRelations = new List<Tuple<int, int?>>();

                foreach (var itpedOrig in itartsResultRelacionados)
                { // mapear ordenes padre e hijos del pedido origen
                    if (itpedOrig.ordenpadre == null)
                    {
                        itartPedOrderParenRelations.Add(new Tuple<int, int?>(itpedOrig.id, null));
                    }
                    else
                    {
                        var itartPadre = itartsResultRelacionados.Single(t => t.documentID == itpedOrig.documentID && t.orden == itpedOrig.ordenpadre);
                        itartPedOrderParenRelations.Add(new Tuple<int, int?>(itpedOrig.id, itartPadre.id));
                    }
                }

                // Lines are processed in their original order within each order; the parent lookup
                // below only finds a parent whose clone is already in Itarts.
                foreach (var itartsOrig in itartsResultRelacionados.OrderBy(t => t.documentID).ThenBy(t2 => t2.orden))
                {
                    ERP.Entities.itart itartOriginal = itartsOrig;
                    ERP.Entities.itart? itartNew = null;

                    ERP.Core.Documents.Clone.ClonedDocumentElement clonedDocument;

                    clonedDocument = DocumentCloneHelper.GetClonedItart(itartOriginal, uowNew, true);

                    // The clone helper is expected to return exactly one line for one original;
                    // Single throws otherwise.
                    itartNew = clonedDocument.ItartsClonados.Single();
                    // Each cloned line points back to its source line through itartrID.
                    itartNew.itartrID = itartNew.originalID;
                    itartNew.estado = 1;
                    itartNew.estadofactuprog = 37;
                    itartNew.datosextra = null;
                    // Cleared so the cloned line does not keep the source order's position or
                    // extra data.
                    itartNew.orden = 0;

                    docSalesTypeNew.AddItart(itartNew, false, false, true);

                    // Quantity is scaled by the target's factor. For example, 10 units at factor
                    // 0.4 become 4.
                    docSalesTypeNew.SetCantidadPres(itartNew.cantidadpres * factor, itartNew);

                    // Cost is scaled and rounded to two decimals. For example, 1234.567 × 0.4 =
                    // 493.8268 becomes 493.83.
                    itartNew.vrcostototal = Math.Round(factor * itartNew.vrcostototal, 2);
                    // A null vrvalor1 stays null; otherwise it is scaled and rounded like the
                    // cost.
                    itartNew.vrvalor1 = itartNew.vrvalor1 != null ? Math.Round(factor * (decimal)itartNew.vrvalor1, 2) : itartNew.vrvalor1;

                    if (itartNew.ordenpadre != null)
                    {
                        // Finds the original parent of this line's source, then takes the orden
                        // assigned to that parent's clone in the new document.
                        int? itartPadreOriginalID = itartPedOrderParenRelations.Single(t => t.Item1 == itartNew.originalID).Item2;
                        itartNew.ordenpadre = docSalesTypeNew.Itarts.Single(t => t.originalID == itartPadreOriginalID).orden;
                    }

                    // Records the billing-status change for the source line and its clone, passing
                    // the factor applied.
                    GenerateChangeStatusFactuProg(uowNew, itartNew, itartOriginal, factor);
                }

                // Runs once after all lines are added, so it works on the complete set of scaled
                // lines.
                docSalesTypeNew.CalculoVerticalItart();

                var docSaveManagerNew = new DocSaveManager(uowNew, documento);

                // If saving throws, the transaction is disposed without a commit and the counter
                // is not incremented.
                await docSalesTypeNew.SaveDocumentAsync(docSaveManagerNew);

                dbTrans.Commit();
                this.ProcessedDocsCount++;
            }
        }
    }
}
