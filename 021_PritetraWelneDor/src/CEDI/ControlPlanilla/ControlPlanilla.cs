/*
 * Legalizes one delivery sheet, either in the warehouse or at the cash desk, and returns how many
 * documents were affected. ProcesarControlPlanilla picks the mode from the control type fixed in
 * the constructor. Warehouse mode may first create a sales return from an invoice through
 * CrearDevolucionVentaLega and post it to accounting. It then updates the invoice's delivery date,
 * workflow state and legalization code through the shared context. Cash mode creates a collection
 * receipt through CrearRecaudoLega from the listed payment forms, adjusts cheque states and then
 * closes the sheet. Each return or receipt is built and saved in its own unit of work from the
 * factory delegate, is added to DocumentosAfectados, and marks its input row as legalized. The
 * static helpers at the end write sheet and invoice state to FoxPro tables through OLE DB
 * commands.
 */
using System;
using Fennetix.Common.Applications;
using System.Collections.Generic;
using ERP.Core;
using ERP.Core.DatosExtra;
using System.Linq;
using System.Transactions;
using ERP.Entities.Reportes;
using Fennetix.Common.Global;
using System.Data;
using Fennetix.Common.Documents.Entities;
using System.Threading.Tasks;
using ERP.Core.Exceptions;
using ClosedXML.Excel.Drawings;
using ERP.Entities.Common;
using Pritetra.WelneDor.CEDI;
using ERP.Core.Utils;
using System.Data.OleDb;
using Pritetra.WelneDor.SincroERPFox;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Sales;
using ERP.DAL;
using ERP.Constants;
using Microsoft.EntityFrameworkCore;
using ERP.Core.Documents.Clone;
using Fennetix.Common.Data.Core.Repositories;
using Itcontab = ERP.Entities.itcontab;

namespace Pritetra.WelneDor.CEDI.ControlPlanilla
{
    /// <summary>
    /// Each instance is bound to one sheet and one control type, both fixed in the constructor. The
    /// return and receipt document types are replaced on every ProcesarControlPlanilla call.
    /// </summary>
    public class ControlPlanilla
    {
        /// <summary>
        /// Shared context taken from the constructor's unit of work. All saves of invoice and sheet
        /// changes in both processing loops go through it.
        /// </summary>
        private ERPContext DC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Supplies a fresh unit of work for each created return or receipt. It is also passed on
        /// to the sales document factories and to accounting imputation.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        // tipodoc seleccionados para DV y RC
        private tipodoc TipoDocDevSelect, TipoDocReciboCajaSelect;

        /// <summary>
        /// Stores its arguments without checks. Planilla must not be null, because both processing
        /// paths read or change it.
        /// </summary>
        public ControlPlanilla(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, string TipoControlPlanilla, planientrega Planilla)
        {
            this.UoW = UoW;
            DC = UoW.DC;
            DelegateCreateUoW = delegateCreateUoW;
            this.Planilla = Planilla;
            this.TipoControl = TipoControlPlanilla;
        }

        /// <summary>
        /// Compared against the TiposControlPlanilla codes. Any other value makes
        /// ProcesarControlPlanilla do nothing and return 0.
        /// </summary>
        private string TipoControl { get; set; }
        private planientrega Planilla { get; set; }
        /// <summary>
        /// Null until ProcesarControlPlanilla runs. That call must come before any direct call to
        /// CrearDevolucionVentaLega or CrearRecaudoLega, because both add to this list.
        /// </summary>
        public List<documento> DocumentosAfectados { get; set; }

        /// <summary>
        /// A null tipoDocDevol or tipoDocRC means the creation methods fall back to the document
        /// type configured for the distribution center.
        /// </summary>
        public async Task<int> ProcesarControlPlanilla(InfoControlPlanillaArgs info, tipodoc tipoDocDevol = null,tipodoc tipoDocRC = null)
        {
            // Reset on every call, so the list only holds documents created in this run.
            DocumentosAfectados = new List<documento>();
            int DocsAfectados = 0;
            TipoDocDevSelect = tipoDocDevol;
            TipoDocReciboCajaSelect = tipoDocRC;
            if (TipoControl == TiposControlPlanilla.LegalizacionAlmacen.Codigo)
                DocsAfectados = await ProcesarLegalizacionAlmacen(info);
            else if (TipoControl == TiposControlPlanilla.LegalizacionCaja.Codigo)
                DocsAfectados = await ProcesarLegalizacionCaja(info);
            return DocsAfectados;
        }

        /// <summary>
        /// A document can add two to the count: one for a created return and one for a workflow
        /// state change. Each document is saved before the next one is read, so an exception leaves
        /// earlier documents already committed.
        /// </summary>
        private async Task<int> ProcesarLegalizacionAlmacen(InfoControlPlanillaArgs info)
        {
            int docsAfectados = 0;
            
            foreach (DocLegaliza docleg in info.DocsLegaliza)
            {
                // This check runs before any change to the current document, so a missing date
                // stops the loop at that row.
                if (docleg.fechaentrega == null)
                    throw new ValidationException(string.Format("No definió una fecha de entrega para el documento {0}-{1}", docleg.tipo, docleg.numero));
                // Si no se está legalizando se sopesa si necesita devolución
                if (!docleg.legalizadoalmacen)
                {
                    // Item rows for this document only, matched on the document id; only these
                    // lines can enter the return.
                    List<ItemsLegaliza> itt = info.ItemsLegaliza.Where(it => it.documentID == docleg.id).ToList();
                    // Devolución en venta
                    if (docleg.legaliza1 == TipoLegalizaAlmacen.DevolVentaParcial.Codigo || docleg.legaliza1 == TipoLegalizaAlmacen.DevolVentaTotal.Codigo)
                    {
                        documento docClon = null;
                        try
                        {
                            // The return is saved in its own unit of work and also sets
                            // docleg.legalizadoalmacen, so a later run skips this document's
                            // return.
                            docClon = await CrearDevolucionVentaLega(docleg, itt);
                            docsAfectados++;
                        }
                        catch (Exception ex)
                        {
                            // The original exception is kept as the inner exception, and the
                            // message names the document by type and number.
                            throw new ApplicationException(string.Format("Error creando devolución en venta para el documento {0}-{1}", docleg.tipo, docleg.numero), ex);
                        }

                        try
                        {
                            // Accounting imputation runs only after the return has been saved,
                            // using the new document's id and class.
                            if (docClon != null)
                                contabUtil.Imputar(docClon.id, docClon.tipodoc.clasedoc, true, DelegateCreateUoW, null, null);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }

                }
                
                // Reloads the invoice in the shared context by type and number, not by id, so the
                // changes below are tracked by DC.
                documento doc = UoW.DC.documento.SingleOrDefault(d => d.tipo == docleg.tipo && d.numero == docleg.numero);

                // The builder is disposed at the end of this block, after the save below.
                using (SalesDocument docBuilding = SalesDocumentFactory.Create(doc, UoW, DelegateCreateUoW, false))
                {
                    // Actualizar la fecha de entrega en factura
                    if (docBuilding.Documento.fechaentrega != docleg.fechaentrega)
                        docBuilding.SetFechaEntrega((DateTime)docleg.fechaentrega);

                    // Stays empty unless one of two cases applies. A document with no legalization
                    // code and state ReDespacho returns to EnRutado, while a ReDespacho code sets
                    // ReDespacho and unlinks the sheet. Any other code, such as a partial return,
                    // leaves the workflow state unchanged.
                    string estadoFludocNuevo = "";

                    // Sin legalización y con estado RD, el documento vuelve a En rutado
                    if (string.IsNullOrEmpty(docleg.legaliza1) && doc.estadofludoc == EstadosFludoc.ReDespacho.Codigo)
                        estadoFludocNuevo = EstadosFludoc.EnRutado.Codigo;
                    else if (docleg.legaliza1 == TipoLegalizaAlmacen.ReDespacho.Codigo)
                    {
                        estadoFludocNuevo = EstadosFludoc.ReDespacho.Codigo;
                        // Remover el trazado para repoder colocar la(s) factura(s) en una nueva planilla
                        doc.planientregaID = null;
                    }
                    
                    if (!string.IsNullOrEmpty(estadoFludocNuevo))
                    {
                        try
                        {
                            // The old state code is translated to its workflow equivalent, and the
                            // change is stamped with DC.GetDateTimeWithElapsedTime(-1) instead of
                            // the plain current time. The returned flow record gets this sheet's
                            // id only when its estadoi equals the value checked below.
                            var flujo = WorkFlowHelper.ChangeStatusDocument(DC, doc, WorkFlowHelper.GetEquivalentStateForTheOldState(estadoFludocNuevo), DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(-1));
                            // Verificar que quede en 28
                            if (flujo != null && flujo.estadoi == 28)
                                flujo.planientregaID = Planilla.id;
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException(string.Format("Error cambiando el estado del documento {0}-{1}", docleg.tipo, docleg.numero), ex);
                        }
                        // Counts the state change separately from any return created for the same
                        // document.
                        docsAfectados++;
                    }
                    
                    // Copied even when empty, so an earlier legalization code on the invoice is
                    // cleared.
                    doc.legaliza1 = docleg.legaliza1;
                    DC.SaveChanges();
                }

                // Clears the row's modified flag only after its changes were saved.
                docleg.modificado = false;
            }
            
            // The sheet state depends on the codes of all rows. For example, three rows all
            // DevolVentaTotal move the sheet to LegalizadaCaja. Two DevolVentaTotal rows and one
            // empty row leave it at LegalizaAlmacen.
            string legaliza1firts = info.DocsLegaliza.First().legaliza1;
            var estado = EstadosPlaniEntrega.LegalizaAlmacen.Codigo;
            if (info.DocsLegaliza.All(dleg => dleg.legaliza1 == legaliza1firts))
            {
                if (legaliza1firts == TipoLegalizaAlmacen.DevolVentaTotal.Codigo || legaliza1firts == TipoLegalizaAlmacen.ReDespacho.Codigo)
                    estado = EstadosPlaniEntrega.LegalizadaCaja.Codigo;
            }

            // CambiarEstadoPlanilla runs only when the state actually differs.
            if (Planilla.estado != estado)
                Despachos.CambiarEstadoPlanilla(DC, Planilla, estado);

            DC.SaveChanges();
            return docsAfectados;
        }

        /// <summary>
        /// Creates a receipt for each document not yet legalized at the cash desk that has at least
        /// one payment form, then syncs the row's observation text. Unlike warehouse mode, the
        /// sheet always ends in LegalizadaCaja.
        /// </summary>
        private async Task<int> ProcesarLegalizacionCaja(InfoControlPlanillaArgs info)
        {
            int docsAfectados = 0;
            foreach (DocLegaliza docleg in info.DocsLegaliza)
            {
                // Si no se ha legalizado se trae la forma de pago y se crea el recaudo
                if (!docleg.legalizadocaja)
                {
                    documento docReca = null;
                    // Formas de pago asociadas a la factura
                    List<ItfpagoRecaudo> itfpagos = info.ItfpagosLegaliza.Where(itf => itf.documentID == docleg.id).ToList();
                    // A document with no payment forms gets no receipt, but its observation text
                    // is still synced below.
                    if (itfpagos.Any())
                    {
                        try
                        {
                            // CrearRecaudoLega sets docleg.legalizadocaja on success, so a later
                            // run does not create a second receipt.
                            docReca = await CrearRecaudoLega(docleg, itfpagos);
                            docsAfectados++;
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException(string.Format("Error creando recaudo para el documento {0}-{1}", docleg.tipo, docleg.numero), ex);
                        }

                        try
                        {
                            // Cheque payment type codes of the new receipt. A null code counts as
                            // 0 through GetValueOrDefault and matches neither branch below.
                            int?[] tpches = DocRecaudo.TipospagoChequeDoc(docReca.id, DC);
                            // The cheque state changes and UoW.Save commit together under
                            // ReadCommitted isolation. If an exception escapes before Complete,
                            // the scope rolls them back.
                            using (TransactionScope tsc = TransactionUtil.CrearTransactionScope(System.Transactions.IsolationLevel.ReadCommitted))
                            {
                                // The first code is tested first. When both codes are present,
                                // only the first branch runs.
                                if (tpches.Any(tch => tch.GetValueOrDefault() == 6)) 
                                    DocRecaudo.Recaudo_setEstadoReciboChequePosf(docReca.id, docReca.fecha, UoW);
                                else if (tpches.Any(tch => tch.GetValueOrDefault() == 2))
                                    DocRecaudo.Recaudo_CambiarEstadoChequesRecibidos(docReca.id, UoW);
                                
                                UoW.Save();
                                tsc.Complete();
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }

                // The sheet detail row linked to this document; when it is not found, the
                // observation sync is skipped.
                planientregadt planientregadt = DC.planientregadt.Where(pldt => pldt.id == docleg.planientregadtID).SingleOrDefault();
                if (planientregadt != null)
                {
                    if (planientregadt.observac != docleg.observacPlaniDt)
                        planientregadt.observac = docleg.observacPlaniDt;
                }
                // Saves on the shared unit of work once per document, so earlier documents stay
                // saved if a later one fails.
                UoW.BulkSaveChanges(false);
            }

            try
            {
                // Runs once after the loop, and the legalization date is taken from
                // DC.GetDateTime.
                Despachos.CambiarEstadoPlanilla(DC, Planilla, EstadosPlaniEntrega.LegalizadaCaja.Codigo);
                Planilla.fechalegaliza = DC.GetDateTime();
                DC.SaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return docsAfectados;
        }

        // Se hace el dev para legalizar en almacen
        public async Task<documento> CrearDevolucionVentaLega(DocLegaliza docLega, List<ItemsLegaliza> itemslegaliza)
        {
            // Kept outside the using block so it can be disposed by the inner using statement.
            SalesDocument devolDoc = null;
            documento docdevol;
            // The return is built and saved in this separate unit of work, independent of the
            // shared context.
            using (UnitOfWorkEF UoWdev = DelegateCreateUoW())
            {
                // 1. Busca el tipodoc para la devolución
                LogisticsDistributionCenterSettings config = new LogisticsDistributionCenterSettings(UoWdev);
                // Fails only when there is neither an explicit type from the caller nor a
                // configured default.
                if( TipoDocDevSelect == null && string.IsNullOrEmpty(config.TipodocpredetlegalizaDV.Value))
                {
                    throw new ValidationException("No se ha definido el tipo de documento clase 'DV' con el cual realizar las devoluciones en venta automáticas. Vaya al menú Configurar>Parametros de empresa>Centro de distribución. Seleccione la pestaña Documentos y configure el campo [Legalización de almacén devolución -> Devolucion en venta]");
                }
                // An explicit selection from ProcesarControlPlanilla takes priority over the
                // configured type.
                tipodoc tipodonDevSelect = TipoDocDevSelect == null ? UoWdev.TipoDocRepo.GetTipodocDVLegaPlanilla(config.TipodocpredetlegalizaDV.Value) : TipoDocDevSelect;
                // 2. Clonar la factura y su detalle en un documento nuevo
                ClonedDocumentElement result=DocumentCloneHelper.GetClonedDocument(
                UoWdev.DC.documento
                    .Include(it => it.itfpagos)
                    .SingleOrDefault(d => d.id == docLega.id),
                    UoWdev,
                    includeItarts: true,
                    includeItfPagos: true,
                    includeCtaCartera: true,
                    includeItconta: false,
                    includeItrete: false,
                    includeItmili: true,
                    includeItserv: false,
                    includeRelatedDocCartera: true
                    );

                // The clone's cloned payment forms are copied onto the return below.
                docdevol = result.DocClonado;
                
                // Copiar bodega de despacho
                string bodegaPredeterminadaDev = docLega.bodegaID;
                // The header warehouse starts as the legalization row's warehouse and is
                // re-decided after the items are added.
                docdevol.bodegaID = bodegaPredeterminadaDev;
                
                // Added before saving, so the list still holds the document if the save fails.
                DocumentosAfectados.Add(docdevol);

                // 2. Crear el body del documento y actualizar las propiedades
                UoWdev.DC.documento.Add(docdevol);
                devolDoc = SalesDocumentFactory.Create(docdevol, UoWdev, DelegateCreateUoW, false);
                using (devolDoc)
                {
                    docdevol.tipodoc = tipodonDevSelect;
                    // Provisional number from the type's current consecutive, padded to ten
                    // digits. For example, a consecutive of 57 gives "0000000057".
                    docdevol.numero = tipodonDevSelect.consec.ToString().PadLeft(10, '0');
                    docdevol.fecha = UoWdev.DC.GetDateTime();
                    docdevol.logfecreo = UoWdev.DC.GetDateTime();
                    docdevol.logusucreo = ERPApplication.Current.CurrentUser;
                    docdevol.logfemodi = null;
                    docdevol.logusumodi = null;
                    docdevol.bodegaID = bodegaPredeterminadaDev;
                    docdevol.ccostoID = tipodonDevSelect.ccostoID;
                    docdevol.terceroID1 = docLega.terceroID;
                    // Links the return to the invoice being legalized.
                    docdevol.docrela1ID = docLega.id;
                    // Estado inicial de cualquier documento devol en venta
                    docdevol.estadofludoc = null;
                    docdevol.devolcausalID = docLega.devolcausalID;

                    // Copiar itfpagos
                    foreach (ERP.Entities.itfpago itfp in result.ItfpagosClonados.ToList())
                    {
                        docdevol.itfpagos.Add(itfp);
                    }

                    // Copiar items
                    foreach (ItemsLegaliza itleg in itemslegaliza)
                    {
                        // Rows with zero or negative return quantity are skipped, so a partial
                        // return carries only the returned lines.
                        if (itleg.cantidaddevol <= 0)
                            continue;
                        // Nunca Traer ni selfas ni cruzadas, SIN-6493 y SIN-6512
                        itart itClon = UoWdev.DC.itart
                            .Include(t => t.articulo)
                            .Include(t => t.tariva)
                            .Include(t => t.bodega)
                            .Include(t => t.listprecio)
                            .Where(itx => itx.id == itleg.itartID)
                            .FirstOrDefault();
                        // An item id that no longer exists is skipped without an error.
                        if (itClon == null)
                            continue;
                        ClonedItartElement resultit = DocumentCloneHelper.GetClonedItart(
                            itClon,
                            UoWdev,
                            includeScrapedPay: true
                            );
                        // Only the first cloned item is used.
                        itart itemClon = resultit.ItartsClonados.First();
                       
                        // The price is copied but the warehouse is not; the warehouse is then
                        // taken from the legalization row.
                        devolDoc.AddItart(itemClon, copyPrecio: true, copyBodega: false, doResetItemID: true);
                        itemClon.documento = devolDoc.Documento;
                        itemClon.bodegaID = itleg.bodegaID;
                        // The item's quantity becomes the returned quantity, not the invoiced one.
                        devolDoc.SetCantidadPres(itleg.cantidaddevol, itemClon, true);
                        // Clears the crossing and sync fields so values from the invoice line are
                        // not carried onto the return line.
                        itemClon.cantcruza = null;
                        itemClon.cruzado = null;
                        itemClon.sincfoxc = null;
                    }
                    
                    // Si el detalle tiene bodegas distintas colocar null la bodega de despacho
                    if (devolDoc.Itarts.GroupBy(it => it.bodegaID).Select(g => new { bodegaID = g.Key }).Count() == 1)
                        docdevol.bodegaID = bodegaPredeterminadaDev;
                    else
                        docdevol.bodegaID = null;
                    
                    // By this point the header warehouse is set only when every item shares one
                    // warehouse. Items in B1 and B2 give null, and so does a return with no items,
                    // whose group count is 0.
                    DocSaveManager dsmdev = new DocSaveManager(UoWdev, devolDoc.Documento);
                    // The save assigns the consecutive from the elaboration date.
                    await devolDoc.SaveDocumentAsync(dsmdev, null, null, false, ERP.Constants.TipoConsecNuevoDoc.DesdeFechaElab);
                }

                // Set only after the save returns, so a failed save leaves the row not legalized.
                docLega.legalizadoalmacen = true;
            }

            return docdevol;
        }

        // Se creara el recaudo para legalizar en caja
        public async Task<documento> CrearRecaudoLega(DocLegaliza docLega, List<ItfpagoRecaudo> itfpagosdoclegaliza)
        {
            // Receipt builder, tied to the separate unit of work opened below.
            DocRecaudo docBuilding = null;
            documento docReca;
            using (UnitOfWorkEF UoWRC = DelegateCreateUoW())
            {
                LogisticsDistributionCenterSettings config = new LogisticsDistributionCenterSettings(UoWRC);
                // An explicit selection from the caller wins; otherwise the configured RC type is
                // used.
                tipodoc tpdocRecaudoDev = TipoDocReciboCajaSelect; 
                if (tpdocRecaudoDev == null)
                    tpdocRecaudoDev = UoWRC.TipoDocRepo.GetTipodocRCLegaPlanilla(config.TipodocpredetlegalizaRC.Value);

                docBuilding = DocRecaudoFactory.Create(UoWRC, tpdocRecaudoDev.codigo, OSUtil.GetComputerName(), DelegateCreateUoW);
                docReca = docBuilding.Documento;

                // Cash mode only calls this method with at least one payment form; this guard
                // covers direct calls.
                if (!itfpagosdoclegaliza.Any())
                    throw new ApplicationException(string.Format("No se contró al menos una forma de pago para el documento {0}-{1}", docLega.tipo, docLega.numeroint));

                DocumentosAfectados.Add(docReca);
                docReca.fecha = UoWRC.DC.GetDateTime();
                // fecha1 carries the invoice's delivery date, while fecha is the current date.
                docReca.fecha1 = docLega.fechaentrega;
                docReca.revisado = true;
                docReca.numexterno = docLega.numeroint.ToString();
                docReca.logfecreo = UoWRC.DC.GetDateTime();
                docReca.logusucreo = ERPApplication.Current.CurrentUser;
                docReca.terceroID1 = docLega.terceroID;
                // El terceroID factura tiene que ser el tercero padre para buscar en la cartera
                string terceroIDfac = docLega.terceropadreID ?? docLega.terceroID;
                // Buscar información de cartera del documento antes de pagar
                ERP.Entities.Results.SaldosCXCPTer_Result infoCarteraFactura = UoW.TerceroRepo.GetSaldoCarteraTerDoc(docLega.id, terceroIDfac, null);

                // Receivables data is read through the shared UoW, while the receipt is built in
                // UoWRC. Without this data, no receipt is created.
                if (infoCarteraFactura == null)
                    throw new ApplicationException(string.Format("No se encontró información de cartera para el documento {0}-{1}. No se creará el recaudo.", docLega.tipo, docLega.numero));
                // Copiar vendedor
                docReca.cobradorID = infoCarteraFactura.vendedorID;
                // Zero-value lines count toward the total, though they are not stored as payment
                // forms below.
                decimal montoPago = itfpagosdoclegaliza.Sum(itf => itf.valor);
                String detalleDocRela = TesoseriaUtil.DetalleDocRela(infoCarteraFactura, montoPago);
                // Inicio crear itcontab
                decimal decContab = montoPago;
                string detalleContab = TesoseriaUtil.DescripCancelaAbona(decContab, infoCarteraFactura.saldo.Value) + detalleDocRela;
                // The sign picks the side. A total of 150 gives debit 150 and credit 0, a total of
                // -40 gives credit 40, and a total of 0 gives both 0.
                decimal credito = decContab < 0 ? Math.Abs(decContab) : 0;
                decimal debito = decContab > 0 ? decContab : 0;

                tercero _terceroCliente = UoWRC.DC.tercero.SingleOrDefault(T => T.id == infoCarteraFactura.terceroID);
                // A single accounting line against the invoice's receivables account, area,
                // related document and installment.
                Itcontab itRecaudo = ((UnitOfWorkEF)docBuilding.UOW).ItContabRepo.CrearItcontab(
                    infoCarteraFactura.areadatosID.Value,
                    infoCarteraFactura.cuentaID,
                    credito,
                    debito,
                    detalleContab,
                    _terceroCliente, null,
                    infoCarteraFactura.docrelaID,
                    infoCarteraFactura.cuotadocr);
                docBuilding.Documento.itcontabs.Add(itRecaudo);
                // Fin crear itcontab
                // Copiar itfpagos
                int num = 0;
                // Numbering counts stored lines only. Values 100, 0 and 50 produce lines "0001"
                // and "0002".
                foreach (ItfpagoRecaudo itfpg in itfpagosdoclegaliza)
                {
                    // Si el valor da 0 no guardarlo
                    if (itfpg.valor == 0)
                        continue;
                    num++;
               
                    ERP.Entities.itfpago itfpago = new ERP.Entities.itfpago {
                        id = 0,
                        num = num.ToString().PadLeft(4, '0'),
                        fpagoID = itfpg.fpagoID,
                        vrfpago = itfpg.valor
                    };
                    // The cheque link is set only when the row has one.
                    if (itfpg.chequeID.HasValue)
                        itfpago.chequeID = itfpg.chequeID;
                    docBuilding.Documento.itfpagos.Add(itfpago);
                }
                DocSaveManager dsmrec = new DocSaveManager(UoWRC, docBuilding.Documento);
                await docBuilding.SaveDocumentAsync(dsmrec, null, null, false, ERP.Constants.TipoConsecNuevoDoc.DesdeFechaElab);
                // Marked only after a successful save, so a failed save lets a later run retry the
                // receipt.
                docLega.legalizadocaja = true;
            }

            return docReca;
        }
        /// <summary>
        /// Opens the shared emba_ped table, then runs a script whose lines are joined with chr(13).
        /// OLE DB binds ? parameters by position, so estado must be added before planiID. Any
        /// failure is rethrown with the sheet id.
        /// </summary>
        public static void ActualizarEsta_emb_EmbaPedFox(OleDbCommand oComando, int planillaid, string estado)
        {
            // Separator pasted between script lines inside the EXECSCRIPT text.
            string line = "+chr(13)+";
            try
            {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "emba_ped");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + line;
                oComando.CommandText += "[ SELECT emba_ped ] " + line;
                oComando.CommandText += "[ estado=?  ] " + line;
                oComando.CommandText += "[ planiID=?  ] " + line;
                oComando.CommandText += "[ UPDATE emba_ped SET esta_emb=estado WHERE planillaid=planiID ] ";
                oComando.CommandText += " )";
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?estado", estado);
                oComando.Parameters.AddWithValue("?planiID", planillaid);
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error cambiando esta_emb en la tabla emba_ped con la planilla asociada {0}", planillaid), ex);
            }

        }
        /// <summary>
        /// Same pattern as the state update, but it writes the legalization date into frec_emb.
        /// </summary>
        public static void ActualizarFrec_emb_EmbaPedFox(OleDbCommand oComando, int planillaid, DateTime fechalega)
        {
            string line = "+chr(13)+";
            try
            {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "emba_ped");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + line;
                oComando.CommandText += "[ SELECT emba_ped ] " + line;
                oComando.CommandText += "[ fech=?  ] " + line;
                oComando.CommandText += "[ planiID=?  ] " + line;
                oComando.CommandText += "[ UPDATE emba_ped SET frec_emb=fech WHERE planillaid=planiID ] ";
                oComando.CommandText += " )";
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?fech", fechalega);
                oComando.Parameters.AddWithValue("?planiID", planillaid);
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error cambiando frec_emb en la tabla emba_ped con la planilla asociada {0}", planillaid), ex);
            }
        }
        /// <summary>
        /// Locates the pedi_emb record keyed by the external sheet number followed by the invoice
        /// number. For example, "P12" and 345 give "P12345". REPLACE then writes to the record
        /// LOCATE positioned on.
        /// </summary>
        public static void ActualizarPedi_EmbFox(OleDbCommand oComando, string numplanillaexterno, int numerofactura, string estado)
        {
            string line = "+chr(13)+";
            // RD is written as RC in the FoxPro table; every other state passes through unchanged.
            if (estado == "RD")
                estado = "RC";
            try
            {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "pedi_emb");
                BrirotixFoxUtil.LOCATEFOR(oComando, "pedi_emb", "nume_emb+ALLTRIM(STR(nume_ped))", numplanillaexterno + numerofactura.ToString());
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + line;
                oComando.CommandText += "[ SELECT pedi_emb ] " + line;
                oComando.CommandText += "[ estado=?  ] " + line;
                oComando.CommandText += "[ REPLACE esta_ped WITH estado IN pedi_emb ] ";
                oComando.CommandText += " )";
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?estado", estado);
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error cambiando estado del detalle de planilla asociada al numero de documento y planilla {0}-{1}", numplanillaexterno, numerofactura), ex);
            }

        }
        /// <summary>
        /// Loads the invoice by id, then updates nota02 matching on its number as an integer and on
        /// the client code from GetCodigoTerceroFox. The three parameters are bound by position in
        /// the order the ? marks appear.
        /// </summary>
        public static void ActualizarPedi_FechaEntregaFox(ERPContext OC, OleDbCommand oComando, int facturaID, DateTime fechaentrega)
        {
            var doclega = OC.documento.Where(d => d.id == facturaID).SingleOrDefault();
            try
            {
                oComando.CommandText = "Update nota02 SET fech_doc=? WHERE fact_ped=? and codi_cli=?";
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?fech_doc", fechaentrega);
                oComando.Parameters.AddWithValue("?numero", Convert.ToInt32(doclega.numero));
                oComando.Parameters.AddWithValue("?codi_cli", BrirotixFoxUtil.GetCodigoTerceroFox(OC, doclega.terceroID1, doclega.vendedorID));
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error cambiando fecha de entrega en nota02 Fox", ex);
            }
        }
    }    
}
