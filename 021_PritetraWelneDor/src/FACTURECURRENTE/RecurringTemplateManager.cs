/*
 * Reads recurring invoice templates with their detail lines, and turns processed dispatch
 * remissions into invoices. The template queries run on the context of the unit of work given to
 * the constructor. BillReferrals instead opens a new unit of work from the factory delegate for
 * each remission. It then splits each top-level line into a money-paid part and a points-paid
 * part, and groups the points parts into gift invoices using the base minimum of the gift document
 * type's withholding. It also builds one value invoice from the money parts and moves the
 * remission forward in the workflow, all under one database transaction per remission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using Fennetix.Common.WebApi.Client;
using ERP.BL.BD;
using ERP.BL.Catalogos;
using ERP.BL.Sales;
using ERP.BL.Sales.Resolution;
using ERP.BL.WCFServices.ERPServices.SalesIntegrated;
using ERP.Constants;
using ERP.Constants.Exceptions;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Client.Fieltros.Venta;
using ERP.Entities.Documentos;
using ERP.Entities.KPI;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.PointsRedeptionBillingKpi;
using ERP.Entities.Results.RecurringBilling;
using ERP.Integration.EDocuments;
using ERP.Integration.EDocuments.Entities;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.FACTURECURRENTE
{
    public class RecurringTemplateManager
    {
        /// <summary>
        /// Context taken from the constructor's unit of work; the template queries use it, while
        /// each remission in BillReferrals works on its own context from DelegateCreateUoW.
        /// </summary>
        public ERPContext DC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Called once per remission in BillReferrals, and also passed to
        /// SalesDocumentFactory.Create for each invoice built there.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;

        public DateTime? FiltroFechaEstadoDesde { get; set; }
        public DateTime? FiltroFechaEstadoHasta { get; set; }

        /// <summary>
        /// UoW must not be null, because its DC is read immediately.
        /// </summary>
        public RecurringTemplateManager(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            DC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
        }

        /// <summary>
        /// Returns each template as id and name only, sorted by name in descending order; the
        /// detail lists stay empty until GetTemplateDetailResults fills them.
        /// </summary>
        public async Task<List<FavRecurrPlantillaResult>> GetTemplatesResults(PointsRedemptionBillingStatusView redemptionBillingStatusView)
        {
            return await DC.favrecurrplantilla.Select(d => d).
                OrderByDescending(p => p.nombre).
                Select(p => new FavRecurrPlantillaResult()
                {
                    Id = p.id,
                    Name = p.nombre,
                }).ToListAsync();
        }

        /// <summary>
        /// Loads the detail lines of the given templates in one query, then links each template and
        /// its lines in both directions. It returns the flat list of all loaded lines.
        /// </summary>
        public async Task<List<FavRecurrPlantillaDetalleResult>> GetTemplateDetailResults(List<FavRecurrPlantillaResult> templateResults)
        {
            if (templateResults == null)
                throw new System.ArgumentNullException("No se especificó el parametro templateResults");

            // Null entries are skipped. An empty list gives no ids, so the query returns no rows.
            // Duplicate ids only repeat values in the Contains filter.
            var documentoIds = templateResults.Where(t => t != null).Select(t => t.Id).ToList();

            // The inner join with favrecurrplantilla drops any detail whose template row no longer
            // exists. The Contains over the id list restricts the rows to the requested templates.
            var detailResults = await DC.favrecurrplantilladetalle.Join(DC.favrecurrplantilla,

                    it => it.favrecurrplantillaID,
                    d => d.id,

                    (it, d) => new { it, d }).Where(joined => documentoIds.Contains(joined.it.favrecurrplantillaID)).
                Select(joined => new FavRecurrPlantillaDetalleResult()
                {
                    Id = joined.it.id,
                    ArticuloID = joined.it.articuloID,
                    NomArticulo = joined.it.articulo_articuloID.detalle,
                    Cantidad = joined.it.cantidadpres,
                    Valor = joined.it.valor,
                    FavRecurrPlantillaID = joined.it.favrecurrplantillaID,
                    RecursoID = joined.it.recursoID,

                }).ToListAsync();

            foreach (var templateResult in templateResults)
            {
                if (templateResult != null)
                {
                    // Matching happens in memory on the loaded rows. If two results share an Id,
                    // each gets its own list holding the same detail objects, and those details
                    // point back to whichever of them was handled last.
                    templateResult.FavRecurrPlantillaDetalleResults = (detailResults.Where(t => t.FavRecurrPlantillaID == templateResult.Id)).ToList();
                    foreach (var templateDetail in templateResult.FavRecurrPlantillaDetalleResults)
                    {
                        templateDetail.FavRecurrPlantillaResult = templateResult;
                    }
                }
            }

            // The same detail objects returned here are also the ones reachable through each
            // template's FavRecurrPlantillaDetalleResults.
            return detailResults;
        }

        /// <summary>
        /// For each remission id in the list, this method bills that remission into one or more
        /// gift invoices and at most one value invoice, then advances the remission. Each remission
        /// gets its own unit of work and transaction. If one remission throws, the loop stops, and
        /// remissions handled earlier keep their invoices.
        /// </summary>
        public async Task BillReferrals(List<PedidoVentaResult> remisionDespachoResults)
        {
            var remisionIds = (from g in remisionDespachoResults select g.documentID).ToList();
            var testItarts = (from it in DC.itart where remisionIds.Contains(it.id) select it).ToList();

            string FVObsequioTipodocID = null;
            string fvValoresTipodocID = null;

            // Both document type codes come from the company's sales settings and are checked
            // before any remission is touched. An empty code stops the whole run with
            // ArgumentNullException.
            var salesSettings = new ERP.Core.SalesCompanySettings(UoW);
            FVObsequioTipodocID = salesSettings.TipodocParaFacturarRemisionDespachoObsequio.Value;
            fvValoresTipodocID = salesSettings.TipodocParaFacturarRemisionDespachoValores.Value;

            if (String.IsNullOrEmpty(FVObsequioTipodocID))
                throw new ArgumentNullException("fVObsequioTipodocID", "No se estableció un tipo de documento para facturar obsequios. Configúrelo en el submodulo de facturacion de redencion puntos");

            if (String.IsNullOrEmpty(fvValoresTipodocID))
                throw new ArgumentNullException("fvValoresTipodocID", "No se estableció un tipo de documento para facturar valor pagado en dinero de redenciones. Configúrelo en el submodulo de facturacion de redencion puntos");

            foreach (var preleaseByActivationResult in remisionDespachoResults)
            {
                // The unit of work is disposed at the end of each remission, so no tracked
                // entities carry over from one remission to the next.
                using (var UoWEx = DelegateCreateUoW())
                {
                    int remisionID = preleaseByActivationResult.documentID;

                    var itartsValores = new List<itart>();
                    var itartsPuntos = new List<itart>();

                    // SingleAsync throws if no document has this id. The itarts are loaded eagerly
                    // because every later step reads them.
                    var remisionACambiarEstado = await UoWEx.DC.documento.
                        Include(t => t.itarts).Where(d => d.id == remisionID).SingleAsync();

                    // Actualizar costos del itart pedido para que coincidan con los del itart de la remision
                    var itpedIds = remisionACambiarEstado.itarts.Select(t => t.itartrID.Value).ToList();
                    // itpedIds holds each remission line's itartrID. A remission line without
                    // itartrID makes .Value throw before any query runs.
                    var items = (from t in UoWEx.DC.itart where itpedIds.Contains(t.id) select t).ToList();
                    foreach (var itPed in items)
                    {
                        // Single requires exactly one remission line for each order line. Two
                        // remission lines that point to the same order line make this throw.
                        var itOld = (from t in remisionACambiarEstado.itarts where t.itartrID == itPed.id select t).Single();

                        if (itPed.vrcosto != itOld.vrcosto)
                            itPed.vrcosto = itOld.vrcosto;

                        if (itPed.vrcostototal != itOld.vrcostototal)
                            itPed.vrcostototal = itOld.vrcostototal;
                    }

                    // The copied costs are saved before the transaction below opens, so a rollback
                    // of that transaction does not undo them.
                    await UoWEx.SaveAsync();


                    foreach (var itart in remisionACambiarEstado.itarts)
                    {
                        // Si itart no es subarticulo
                        if (itart.ordenpadre == null)
                        {
                            // Every top-level line must carry this extra data. Its percentage and
                            // money amounts decide how the line is split between the two invoices.
                            var itartPedidoVentaValemasObsequios = DatosExtraHelper.FindObject<ItartPedidoVentaValemasDatosExtra>(itart.datosextra);
                            if (itartPedidoVentaValemasObsequios == null)
                                throw new ApplicationException("No se especificó los DatosExtra para el item de remision de despacho");

                            // Example: PorcPagoPuntos 0.3 gives pctobsequio 0.3 and
                            // pctobsequioInverso 0.7.
                            decimal pctobsequio = itartPedidoVentaValemasObsequios.PorcPagoPuntos;
                            decimal pctobsequioInverso = 1 - itartPedidoVentaValemasObsequios.PorcPagoPuntos;

                            if (itartPedidoVentaValemasObsequios.ValorVentaEnDinero > 0)
                            {
                                // Each part is a fresh clone of the remission line. itartrID is
                                // set to the clone's originalID, which keeps the invoice line
                                // linked to the source line.
                                var itValor = (from t in DocumentCloneHelper.GetClonedItart(itart, UoWEx, true).ItartsClonados select t).Single();
                                itValor.itartrID = itValor.originalID;

                                // Example: cantidadpres 10 with pctobsequioInverso 0.7 gives a
                                // quantity of 7. A ValorVentaEnDinero of 70000 then gives vrprecio
                                // and vrunit of 10000, so price times quantity equals the money
                                // total.
                                itValor.cantidadpres = Math.Round(itart.cantidadpres * pctobsequioInverso, 2);
                                itValor.vrtotal = itartPedidoVentaValemasObsequios.ValorVentaEnDinero;
                                itValor.vrprecio = itartPedidoVentaValemasObsequios.ValorVentaEnDinero / itValor.cantidadpres;
                                itValor.vrunit = itValor.vrprecio;

                                // The tax amount is copied as given, not recomputed. A nonzero
                                // amount on a line whose IVA rate is zero stops the remission
                                // before anything inside the transaction runs.
                                if (itValor.piva == 0 && itartPedidoVentaValemasObsequios.ValorImpuesto_VentaEnDinero != 0)
                                {
                                    throw new System.ApplicationException($"El porcentaje de iva del articulo es CERO y el valor del impuesto para redención en dinero tiene un IVA mayor a cero. {remisionACambiarEstado.tipo}-{remisionACambiarEstado.numero}, articulo: {itValor.articuloID}, orden: {itValor.orden} ");
                                }
                                itValor.vriva = itartPedidoVentaValemasObsequios.ValorImpuesto_VentaEnDinero;

                                // The money part carries no points revenue; that amount goes only
                                // on the points part.
                                itValor.vringresoredepunto = 0;

                                itartsValores.Add(itValor);
                            }

                            if (itartPedidoVentaValemasObsequios.PorcPagoPuntos > 0)
                            {

                                var itPuntos = (from t in DocumentCloneHelper.GetClonedItart(itart, UoWEx, true).ItartsClonados select t).Single();

                                itPuntos.itartrID = itPuntos.originalID;

                                // Example: cantidadpres 10 and pctobsequio 0.3 give a quantity of
                                // 3. A vrcostototal of 50000 becomes 15000, and vrcosto becomes
                                // 15000 / 3 = 5000.
                                itPuntos.cantidadpres = Math.Round(itart.cantidadpres * pctobsequio, 2);
                                itPuntos.vrcostototal = Math.Round(itPuntos.vrcostototal * pctobsequio, 2);
                                itPuntos.vrcosto = Math.Round(itPuntos.vrcostototal / itPuntos.cantidadpres, 2);

                                // The points part is sold at its share of cost, so its total
                                // equals vrcostototal. Its IVA is that total times the line's piva
                                // converted by ToPercent, rounded to 2 decimals.
                                itPuntos.vrtotal = itPuntos.vrcostototal;
                                itPuntos.vriva = Math.Round(itPuntos.vrtotal * Fennetix.Common.Core.Extensions.NumberExtensions.ToPercent(itPuntos.piva), 2);
                                // The currency value of the redeemed points is taken directly from
                                // the line's extra data.
                                itPuntos.vringresoredepunto = itartPedidoVentaValemasObsequios.VrIngresoPuntosMoneda;
                                itartsPuntos.Add(itPuntos);
                            };
                        };

                    }


                    // Single throws unless exactly one document type has this code. tarete and
                    // fpago are included because the withholding base minimum and the default
                    // payment form are read from them.
                    var tipDocObsequios = UoWEx.TipoDocRepo.GetQuery().Include(t => t.tarete).Include(t => t.fpago).
                        Single(t => t.codigo == FVObsequioTipodocID);


                    #region PedidoVentaResult para puntos
                    var itartsSnapshot = new List<itart>();
                    var itartsFacturablesObsequios = new List<List<itart>>();

                    // Gift invoices are split by comparing line totals with this base minimum of
                    // the gift document type's withholding.
                    var baseMinimaAFacturarObsequios = tipDocObsequios.tarete.baseminima;

                    decimal totalVrVenta = itartsPuntos.Sum(t => t.vrtotal);
                    // When it has lines, the original points list is the first invoice group. Lines
                    // moved out of it form the later groups.
                    if (itartsPuntos.Any())
                        itartsFacturablesObsequios.Add(itartsPuntos);

                    // Splitting happens only when there are at least two points lines and their
                    // combined total is above the base minimum. Otherwise all points lines go on a
                    // single gift invoice.
                    if (itartsPuntos.Count > 1)
                    {
                        if (totalVrVenta > baseMinimaAFacturarObsequios)
                        {
                            decimal acumTotales = 0;
                            foreach (var it in itartsPuntos.ToList())
                            {
                                // totalVrVenta does not change inside the loop, so the loop runs
                                // until one line is left in itartsPuntos. That largest line stays
                                // in the first group.
                                if (itartsPuntos.Count > 1 && totalVrVenta > baseMinimaAFacturarObsequios)
                                {
                                    var itSmallest = itartsPuntos.OrderBy(t => t.vrtotal).First();
                                    acumTotales += itSmallest.vrtotal;

                                    // si supera la base minima cree otra factura
                                    if (acumTotales > baseMinimaAFacturarObsequios)
                                    {
                                        itartsSnapshot = new List<itart>();
                                        acumTotales = 0;
                                    }

                                    itartsPuntos.Remove(itSmallest);
                                    itartsSnapshot.Add(itSmallest);

                                    // The check compares list references, so each new snapshot
                                    // list is added once. Lines added to it later still appear
                                    // through that same reference.
                                    if (!itartsFacturablesObsequios.Contains(itartsSnapshot))
                                    {
                                        itartsFacturablesObsequios.Add(itartsSnapshot);
                                    }
                                }
                            }
                        }
                    }
                    #endregion


                    #region Partir la factura de obsequios
                    // Both invoice kinds and the remission's status change run inside this
                    // transaction, and they are committed together at the end.
                    using (var trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        // Bloquear registro en la BD para evitar que otro usuario me cambie el documento
                        int regsAfect = await UoWEx.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estado=documento.estado " +
                                            "FROM documento inner join documento espejo ON espejo.id=documento.id " +
                                            "WHERE documento.id={0} AND espejo.versionfila={1}  ", remisionACambiarEstado.id, remisionACambiarEstado.versionfila);
                        // The no-op UPDATE affects a row only while versionfila still matches the
                        // loaded one. Zero rows means the remission changed or is gone since it
                        // was read, so the whole remission is abandoned.
                        if (regsAfect == 0)
                        {
                            trans.Rollback();
                            throw new System.ApplicationException("Otro usuario modificó concurrentemente este documento. Se perderán los datos realizados por el usuario actual");
                        }

                        // Replacing the tracked original values with the current database values
                        // makes the later save compare against the row as it is now.
                        var original = UoWEx.DC.Entry(remisionACambiarEstado).OriginalValues;

                        var dbVal = await UoWEx.DC.Entry(remisionACambiarEstado).GetDatabaseValuesAsync();
                        original.SetValues(dbVal);

                        // Only a remission whose estadoproceso is Processed can be billed. Any
                        // other state rolls back and stops the run.
                        if (remisionACambiarEstado.estadoproceso != (int)EstadoProceso.Processed)
                        {
                            trans.Rollback();
                            throw new System.ApplicationException($"El documento {remisionACambiarEstado.tipo}-{remisionACambiarEstado.numero} no está procesado. Se omitirá la acción..");
                        }
                        // fin Bloquear registro en la BD para evitar que otro usuario me cambie el documento

                        foreach (var itartsSnapshotX in itartsFacturablesObsequios)
                        {
                            // The payment form and the withholding of the gift document type are
                            // both needed for each invoice. A missing one throws inside the open
                            // transaction.
                            if (string.IsNullOrEmpty(tipDocObsequios.fpagoID))
                                throw new System.ArgumentNullException("fpagoID", "No se estableció una forma de pago predeterminada en el tipo de documento: " + tipDocObsequios.codigo);

                            if (string.IsNullOrEmpty(tipDocObsequios.tareteID))
                                throw new System.ArgumentNullException("tareteID", "No se estableció una retencion en la fuente predeterminada en el tipo de documento: " + tipDocObsequios.codigo);

                            var docDatosExtra = DatosExtraHelper.FindObject<PedidoVentaValemasDatosExtra>(remisionACambiarEstado.datosextra);
                            if (docDatosExtra == null)
                                throw new System.ApplicationException("No se especificó los DatosExtra para la remision de despacho");

                            // Each group gets its own clone of the remission header, marked as a
                            // gift invoice and linked back to the remission through docrela1ID.
                            var docClonadoResult = DocumentCloneHelper.GetClonedDocument(remisionACambiarEstado, UoWEx, true, true, true, false, false, true, false, true);
                            
                            var nuevoDocObsequio = docClonadoResult.DocClonado;
                            UoWEx.DocumentoRepo.Add(nuevoDocObsequio);
                            nuevoDocObsequio.facturaobsequio = true;
                            nuevoDocObsequio.tipodoc = tipDocObsequios;
                            nuevoDocObsequio.docrela1ID = remisionID;

                            var salesDocumentObsequio = SalesDocumentFactory.Create(nuevoDocObsequio, UoWEx, this.DelegateCreateUoW, /* isForElectronicSale: */ false);
                            // The number is the document type's consec padded to 10 digits, so
                            // consec 42 gives "0000000042". SaveDocumentAsync is then called with
                            // the TipoDoc consecutive type.
                            nuevoDocObsequio.numero = tipDocObsequios.consec.ToString().PadLeft(10, '0');

                            salesDocumentObsequio.SetImpuestosCliente();
                            salesDocumentObsequio.SetReteFuente(tipDocObsequios.tareteID);

                            var itfpago = salesDocumentObsequio.AddItfpago(tipDocObsequios.fpago, 0);
                            // The points-liability third party comes from the first line left in
                            // itartsPuntos, which is the line kept in the first group. Every gift
                            // invoice therefore uses that line's Nit_TerceroPasivoPtos.
                            var itartPedidoVentaValemasFirst = DatosExtraHelper.FindObject<ItartPedidoVentaValemasDatosExtra>(itartsPuntos.First().datosextra);
                            if (itartPedidoVentaValemasFirst == null)
                                throw new System.ApplicationException("No se especificó los DatosExtra para el item de la remision de despacho");


                            var terceroPasivoPuntos = UoWEx.TerceroRepo.GetQuery().SingleOrDefault(t => t.id == itartPedidoVentaValemasFirst.Nit_TerceroPasivoPtos);
                            if (terceroPasivoPuntos == null)
                                throw new System.ArgumentNullException("terceroPasivoPuntos", "No se encontró un tercero para el pasivo de puntos con id: " + itartPedidoVentaValemasFirst.Nit_TerceroPasivoPtos);

                            string pagadorID = terceroPasivoPuntos.id;

                            // The liability third party becomes both the payer of the payment line
                            // and the second third party of the invoice.
                            itfpago.terceroID = pagadorID;
                            nuevoDocObsequio.tercero2ID = pagadorID;

                            foreach (var it in itartsSnapshotX)
                                salesDocumentObsequio.AddItart(it, false, false, true, null);

                            // Totals are recalculated after all lines are added. The status
                            // changes and the save come only after that.
                            salesDocumentObsequio.CalculoVerticalItart();

                            // Each new line and then the document are moved one workflow step
                            // forward, with a timestamp taken from GetDateTimeWithElapsedTime(-1).
                            foreach (var item in nuevoDocObsequio.itarts)
                                await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, nuevoDocObsequio, item, EstadoDocumento.EnviarASiguienteEstado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1), true);
                            WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, nuevoDocObsequio, EstadoDocumento.EnviarASiguienteEstado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                            var manager = new DocSaveManager(UoWEx, nuevoDocObsequio);
                            await salesDocumentObsequio.SaveDocumentAsync(
                                manager: manager,
                                procesos: null,
                                configuracion: null,
                                getConsecutiveFromVirtualNum: false,
                                consecType: TipoConsecNuevoDoc.TipoDoc);

                        }
                    #endregion
                    #region Crear la factura de valores
                    // This lookup runs even when there are no money lines, so a missing or
                    // duplicated value document type code still throws and rolls back the gift
                    // invoices.
                    var tipodocValor = UoWEx.TipoDocRepo.GetQuery().Include(t => t.tarete).Include(t => t.fpago).
                            Single(t => t.codigo == fvValoresTipodocID);

                        // At most one value invoice is made per remission, holding every money
                        // part. Unlike the gift invoice, it keeps the cloned third parties and
                        // gets no withholding.
                        if (itartsValores.Any())
                        {
                            var docClonadoResult = DocumentCloneHelper.GetClonedDocument(remisionACambiarEstado, UoWEx, true, true, true, false, false, true, false, true);
                            var nuevoDocObsequio = docClonadoResult.DocClonado;
                            UoWEx.DocumentoRepo.Add(nuevoDocObsequio);
                            nuevoDocObsequio.tipodoc = tipodocValor;
                            nuevoDocObsequio.docrela1ID = remisionID;

                            var salesDocumentValor = SalesDocumentFactory.Create(nuevoDocObsequio, UoWEx, this.DelegateCreateUoW, /* isForElectronicSale: */ false);

                            salesDocumentValor.SetImpuestosCliente();

                            salesDocumentValor.AddItfpago(tipodocValor.fpago, 0);

                            foreach (var it in itartsValores)
                                salesDocumentValor.AddItart(it, false, false, true, null);

                            salesDocumentValor.CalculoVerticalItart();

                            foreach (var item in nuevoDocObsequio.itarts)
                                await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, nuevoDocObsequio, item, EstadoDocumento.EnviarASiguienteEstado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1), true);
                            WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, nuevoDocObsequio, EstadoDocumento.EnviarASiguienteEstado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                            var manager = new DocSaveManager(UoWEx, nuevoDocObsequio);
                            await salesDocumentValor.SaveDocumentAsync(
                                manager: manager,
                                procesos: null,
                                configuracion: null,
                                getConsecutiveFromVirtualNum: false,
                                consecType: TipoConsecNuevoDoc.TipoDoc);
                        }

                        #endregion


                    // Sacar itarts de la remision de despacho original
                    foreach (var item in remisionACambiarEstado.itarts)
                            await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, remisionACambiarEstado, item, EstadoDocumento.EnviarASiguienteEstado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1), true);
                        // After its lines, the remission itself moves one workflow step forward.
                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, remisionACambiarEstado, EstadoDocumento.EnviarASiguienteEstado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                            // Saving before Commit writes the invoices and status changes as one
                            // unit. An exception before this point leaves the transaction
                            // uncommitted when the using block ends.
                            await UoWEx.SaveAsync();

                            trans.Commit();
                    }
                }
            }
        }
    }
}
