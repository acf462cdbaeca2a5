/*
 * Loads sales invoices, cash receipts and warehouse transfers for a date range and seller into
 * bindable collections for a verification screen, then confirms, voids or adjusts the rows the
 * user has marked with sel. Callers set FechaIni, FechaFin, vendedorID, TipdocCarga,
 * ModalidadDistrib and the view mode through SetModoVista before CargarDatosInMemory, because
 * every query reads them. VerificarDocumentos then runs each selected document in its own database
 * transaction on the shared DC context: the inventory procedure, costing, accounting imputation
 * and a log entry. Transfers it rejects for missing stock are kept in DocumentIDSaldoInsuficiente,
 * which RecacularSaldoDocumentosConInventarioNegativo later reads to cut their quantities. The
 * report methods map database function results into view rows.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Utils;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Document;
using ERP.Sales;
using ERP.Sales.Core;
using Pritetra.WelneDor.FuerzaVentas;
using Pritetra.WelneDor.InventoryBalanceControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.ViewModels
{
    /// <summary>
    /// View model for document verification; UoW, DC and the three observable collections are the
    /// state shared by loading, verification and voiding.
    /// </summary>
    public class VerificaDocsViewModel : BindableBase
    {
        /// <summary>
        /// Built from the unit of work in the constructor; it is not read by any method in this
        /// class.
        /// </summary>
        public EnterpriseSettings EnterpriseSettings;
        /// <summary>
        /// Read by CargarDatosInMemory for UsaIntegracionSiigo, which decides whether returns are
        /// loaded with invoices.
        /// </summary>
        public SpecialCompanySettings SpecialSettings;
        /// <summary>
        /// Passed to contabUtil.Imputar during verification, so imputation can create its own units
        /// of work.
        /// </summary>
        private readonly Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Changed only through SetModoVista and passed to every repository verifier query, so it
        /// must be set before loading.
        /// </summary>
        private VistaVerificacionDocumento _modovista;
        /// <summary>
        /// The same context as UoW.DC; raw SQL, transactions and LINQ counts all run on it, so they
        /// share one connection.
        /// </summary>
        public ERPContext DC
        {
            get;
            set;
        }
        /// <summary>
        /// VerificarDocumentos adds the IDs of transfers whose stock check failed;
        /// RecacularSaldoDocumentosConInventarioNegativo walks the list to reduce their quantities.
        /// </summary>
        public List<int> DocumentIDSaldoInsuficiente = new List<int>();
        /// <summary>
        /// Count of invoices that are not synchronized, not voided, received on the server and
        /// created before FechaIni; FechaIni is compared with its time part, not the truncated
        /// start date.
        /// </summary>
        public int FacturasAnterioresPendientes
        {
            get;
            set;
        }
        /// <summary>
        /// Filled from GetUnverifiedCashReceiptCount using the start date truncated to midnight.
        /// </summary>
        public int RecibosAnterioresPendientes
        {
            get;
            set;
        }
        /// <summary>
        /// Like the invoice count but for transfers between warehouses, and also limited to the
        /// current transaction enterprise.
        /// </summary>
        public int TrasladosBodAnterioresPendientes
        {
            get;
            set;
        }
        public UnitOfWorkEF UoW
        {
            get;
            set;
        }
        /// <summary>
        /// ControlExistenciasActivado decides whether a transfer lacking stock is held back or
        /// verified anyway.
        /// </summary>
        private InventoryCompanySettings InventorySettings
        {
            get;
            set;
        }
        /// <summary>
        /// Settings objects are built from the given unit of work, so it must already be usable;
        /// the collections start empty so RegistrosCargados and Seleccionados work before the first
        /// load.
        /// </summary>
        public VerificaDocsViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            DC = UoW.DC;
            DelegateCreateUoW = delegateCreateUoW;
            EnterpriseSettings = new EnterpriseSettings(UoW);
            SpecialSettings = new SpecialCompanySettings(UoW);
            InventorySettings = new InventoryCompanySettings(UoW);
            Facturas = new ObservableCollection<DocumentVerifierResult>();
            Recaudos = new ObservableCollection<DocumentVerifierResult>();
            TrasladosBodega = new ObservableCollection<DocumentVerifierResult>();
            
        }
        /// <summary>
        /// Bound invoice rows; a row whose sel is true is processed by VerificarDocumentos and
        /// cleared by DesmarcarPedidos.
        /// </summary>
        public ObservableCollection<DocumentVerifierResult> Facturas
        {
            get;
            set;
        }
        /// <summary>
        /// Bound receipt rows; VerificarDocumentos changes estado and MensajeEstado on these rows
        /// when it invalidates or restores a receipt.
        /// </summary>
        public ObservableCollection<DocumentVerifierResult> Recaudos
        {
            get;
            set;
        }
        public ObservableCollection<DocumentVerifierResult> TrasladosBodega
        {
            get;
            set;
        }
        /// <summary>
        /// When null or equal to the Autoventa code, invoices and transfers are loaded; any other
        /// value skips them, while receipts still load.
        /// </summary>
        public string ModalidadDistrib
        {
            get;
            set;
        }
        public VistaVerificacionDocumento modoVista => _modovista;
        /// <summary>
        /// Only the date part defines the load range, but the invoice and transfer pending counts
        /// compare against the full value.
        /// </summary>
        public DateTime FechaIni
        {
            get;
            set;
        }
        public DateTime FechaFin
        {
            get;
            set;
        }
        /// <summary>
        /// Passed unchanged to all three repository verifier queries.
        /// </summary>
        public string vendedorID
        {
            get;
            set;
        }
        /// <summary>
        /// Raw result of the invoice query; Facturas is refilled from it after each load.
        /// </summary>
        public List<DocumentVerifierResult> FacturasVertipaq
        {
            get;
            set;
        }
        public List<DocumentVerifierItartResult> ItartsfACTURVertipaq
        {
            get;
            set;
        }
        /// <summary>
        /// Raw transfer result; each of its items gets SaldoB filled before being shown in
        /// TrasladosBodega.
        /// </summary>
        public List<DocumentVerifierResult> TrasladosVertipaq
        {
            get;
            set;
        }
        public List<DocumentVerifierItartResult> ItartstRASLADOVertipaq
        {
            get;
            set;
        }
        public List<DocumentVerifierResult> RecaudosVertipaq
        {
            get;
            set;
        }
        /// <summary>
        /// Must be called before CargarDatosInMemory, since the queries take the mode as an
        /// argument.
        /// </summary>
        public void SetModoVista(VistaVerificacionDocumento vista) { 
            _modovista = vista;
        }
        public async Task CargarDatosInMemory()
        {
            // Limpiar las colecciones antes de cargar nuevos datos
            if (Facturas != null) Facturas.Clear();
            if (Recaudos != null) Recaudos.Clear();
            if (TrasladosBodega != null) TrasladosBodega.Clear();

            // The range covers whole days: a FechaIni at 10:30 becomes 00:00:00 of that day and a
            // FechaFin at 10:30 becomes 23:59:59 of its day.
            DateTime ini = new DateTime(this.FechaIni.Year, this.FechaIni.Month, this.FechaIni.Day, 0, 0, 0);
            DateTime fin = new DateTime(this.FechaFin.Year, this.FechaFin.Month, this.FechaFin.Day, 23, 59, 59);
            var vend = this.vendedorID;
            if (this.TipdocCarga == VistaClaseDocVerificacionDocumento.todos && (this.ModalidadDistrib == null || this.ModalidadDistrib == Modaldistribucion.Autoventa.Codigo))
            {
                {
                    try
                    {
                        // Builds a comma-joined list of document class codes that is split again
                        // for the query; with UsaIntegracionSiigo it holds three codes instead of
                        // two.
                        string tipodocs = string.Format("{0},{1}", ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo);
                        if (SpecialSettings.UsaIntegracionSiigo.Value) tipodocs = string.Format("{0},{1}", tipodocs, ClasesComprobante.DevolucionesEnVenta.Codigo);

                        
                        List<DocumentVerifierResult> ctrl = await UoW.DocumentoRepo.GetSalesInvoiceVerifierResults(ini, fin, modoVista, tipodocs.Split(','), vend, SpecialSettings.UsaIntegracionSiigo.Value);
                        this.FacturasVertipaq = ctrl;


                        // Counted separately from the verifier query, so the pending total does
                        // not depend on the date range or seller.
                        FacturasAnterioresPendientes = await (from d in DC.documento
                                                              join td in DC.tipodoc
                                                              on d.tipo equals td.codigo
                                                              where
                                                                  d.sincronizado == false
                                                                  && d.anulado == false
                                                                  && (td.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || td.clasedoc == ClasesComprobante.FacturaPOS.Codigo)
                                                                  && d.sincronizado == false
                                                                  && d.estadofludoc == EstadosFludoc.RecibidoEnServidor.Codigo
                                                                  && d.logfecreo < FechaIni
                                                              select d).CountAsync();
                    }
                    catch (Exception e) { throw new ApplicationException("Error cargando facturas en memoria", e); }

                    // Cleared again so a repeated load cannot append to rows left from the first
                    // clear.
                    Facturas.Clear();
                    foreach (DocumentVerifierResult dv in this.FacturasVertipaq)
                    {
                        Facturas.Add(dv);
                    }
                }
            }

            if (this.TipdocCarga == VistaClaseDocVerificacionDocumento.todos)
            {
                {
                    try
                    {
                        Recaudos.Clear();
                        // Settings are read fresh on each load, so a changed default legalization
                        // document type takes effect on the next load.
                        var logDistSettings = new LogisticsDistributionCenterSettings(UoW);
                        CashSettings csettings = new CashSettings(UoW);

                        List<DocumentVerifierResult> res = await UoW.DocumentoRepo.GetCashReceiptVerifierResults(ini, fin, modoVista,
                            logDistSettings.TipodocpredetlegalizaRC.Value, csettings.SincronizarRecaudosEnElCentroMovilidadConFechaServidor.Value, vend
                            );

                        RecaudosVertipaq = res;

                        // Uses the same legalization type as the main receipt query, so the
                        // pending count matches the loaded set's document type.
                        RecibosAnterioresPendientes = await UoW.DocumentoRepo.GetUnverifiedCashReceiptCount(ini, logDistSettings.TipodocpredetlegalizaRC.Value);

                        foreach (DocumentVerifierResult dv in RecaudosVertipaq)
                        {
                            Recaudos.Add(dv);
                        }
                    }
                    catch (Exception e) { throw new ApplicationException("Error cargando REcaudos en memoria", e); }
                }
            }

            // Transfers load only in the TrasladosEntreBodegas view, so they never share a load
            // with invoices or receipts.
            if (this.TipdocCarga == VistaClaseDocVerificacionDocumento.TrasladosEntreBodegas && (this.ModalidadDistrib == null || this.ModalidadDistrib == Modaldistribucion.Autoventa.Codigo))
            {
                {
                    try
                    {

                        List<DocumentVerifierResult> ctrl = await UoW.DocumentoRepo.GetTransferWareHouseVerifierResults(ini, fin, modoVista, vend
                            );
                        this.TrasladosVertipaq = ctrl;

                        
                        // Unlike the invoice count, this one is restricted to
                        // DC.CurrentTransactionEnterpriseID.
                        TrasladosBodAnterioresPendientes = await (from d in DC.documento
                                                                  join td in DC.tipodoc
                                                                  on d.tipo equals td.codigo
                                                                  where
                                                                      d.sincronizado == false
                                                                      && d.anulado == false
                                                                      && td.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo
                                                                      && d.sincronizado == false
                                                                      && d.estadofludoc == EstadosFludoc.RecibidoEnServidor.Codigo
                                                                      && d.logfecreo < FechaIni
                                                                      && d.empresaID == DC.CurrentTransactionEnterpriseID
                                                                  select d).CountAsync();
                    }
                    catch (Exception e) { throw new ApplicationException("Error cargando traslados en memoria", e); }


                    // A separate try, so balance lookup failures are reported apart from query
                    // failures.
                    try
                    {

                        TrasladosBodega.Clear();
                        foreach (DocumentVerifierResult dv in TrasladosVertipaq)
                        {

                            foreach (DocumentVerifierItartResult it in dv.Itarts)
                            {
                                // One balance query for each item of each transfer at the origin
                                // warehouse, so loading time grows with the number of items;
                                // SaldoB is what the screen shows as available stock.
                                it.SaldoB = InventoryUtility.GetSaldoCant(DC, it.articuloID, dv.bodegaOrigenID, DC.GetDateTimeWithElapsedTime(-1).FechaUltimoDia());
                            }

                            TrasladosBodega.Add(dv);
                        }
                    }
                    catch (Exception e) { throw new ApplicationException("Error cargando TRASLADOS en memoria", e); }

                }
            }

        }

        #region Indicadores

        /// <summary>
        /// Total rows across the three collections; they are never null after construction.
        /// </summary>
        public int RegistrosCargados
        {
            get
            {
                return this.Facturas.Count + this.Recaudos.Count + this.TrasladosBodega.Count;
            }
        }

        public bool esVerificacionPendiente => modoVista == VistaVerificacionDocumento.PendientesRevisionOAnulacion;

        public bool esHistorialNoVerificados => modoVista == VistaVerificacionDocumento.HistorialDeNoVerificados;

        public VistaClaseDocVerificacionDocumento TipdocCarga { get; set; }

        public bool esInformeResumen => modoVista == VistaVerificacionDocumento.InformeResumen;

        /// <summary>
        /// Counts rows marked with sel in all three collections, the same rows the processing
        /// methods act on.
        /// </summary>
        public int Seleccionados => this.Facturas.Where(f => f.sel == true).Count() + this.Recaudos.Where(f => f.sel == true).Count() + this.TrasladosBodega.Where(f => f.sel == true).Count();

        /// <summary>
        /// Writes each selected receipt's numexterno to the database right away, one statement per
        /// row, with no transaction, so a failure leaves earlier rows updated.
        /// </summary>
        public void CambiarNumExternoRecaudo()
        {
            foreach (var reca in this.Recaudos.Where(f => f.sel == true))
            {
                try
                {
                    // ExecuteSqlRaw turns {0} and {1} into parameters in argument order, so id
                    // must stay first and numexterno second; the affected row count is not used.
                    int x = DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET numexterno={1} WHERE id={0}", reca.id, reca.numexterno);
                }
                catch (Exception e) { throw e; }
            }
        }
        #endregion


        #region Distribución

        /// <summary>
        /// Processes selected invoices, then receipts, then transfers, each document in its own
        /// transaction. A row is skipped silently when the lock check fails or its versionfila no
        /// longer matches, and any exception ends the whole run while earlier documents stay
        /// committed.
        /// </summary>
        public async Task VerificarDocumentos()
        {
            {
                // Settings are read again here so a change since loading is honored.
                var esp = new SpecialCompanySettings(UoW);
                // When this is true the lock indicator is not consulted and documents go straight
                // to the version check.
                var bloqueoConcurrencia = esp.DesactivadaConcurrenciaCRUDDocumentos.Value;
                foreach (var fac in this.Facturas.Where(f => f.sel == true))
                {
                    try
                    {
                        #region codigo para aplicar los cheques si existen asociados a la factura
                        // Payment types are read before the transaction starts; they decide the
                        // cheque handling after imputation.
                        var ret = DocRecaudo.TipospagoChequeDoc(fac.id, DC);
                        #endregion
                        // The connection is opened explicitly so BeginTransaction and the raw
                        // statements that follow share it.
                        if (DC.Database.GetDbConnection().State != System.Data.ConnectionState.Open) DC.Database.GetDbConnection().Open();
                        using (var tr =DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            // With concurrency control on, a document whose lock cannot be
                            // obtained is left untouched and the loop moves on.
                            if (bloqueoConcurrencia == false && !this.DC.GetLockIndicator())
                            {
                                tr.Rollback();
                                continue;
                            }


                            // Optimistic check: the update succeeds only if versionfila still
                            // equals the loaded value, so zero rows means the document changed or
                            // vanished since loading and it is skipped.
                            if (DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=1 WHERE id={0} and versionfila={1}",fac.id, fac.versionfila) == 0)
                            {
                                tr.Rollback();
                                continue;
                            }

                            // Order inside the transaction is inventory procedure, reload and
                            // costing, accounting imputation, the same procedure again, cheque
                            // state, log, commit; an exception before Commit leaves the
                            // transaction uncommitted when it is disposed.
                            DC.Database.ExecuteSqlRaw("EXEC [spInventCrearItinvent] @p0", fac.id);

                            var d = await UoW.DocumentoRepo.GetDocumentItartEntityForProcess(fac.id,true);
                            await Costeo.AnalizarYCostearDoc(d, UoW);
                        
                            contabUtil.Imputar(fac.id, fac.clasedoc, true, this.DelegateCreateUoW, this.UoW, null);

                            DC.Database.ExecuteSqlRaw("EXEC [spInventCrearItinvent] @p0", fac.id);



                            // Code 6 is tested first, so a document holding both cheque types only
                            // gets the post-dated handling.
                            if (ret.Any(tp => tp == 6)) // pago con cheque posfechado
                            {
                                SalesDocument.setEstadoReciboChequePosf(fac.id, this.UoW);
                            }
                            else if (ret.Any(tp => tp == 2)) // pago con cheque no posfechado
                            {
                                DocRecaudo.Recaudo_CambiarEstadoChequesRecibidos(fac.id, this.UoW);
                            }


                            // Logged inside the transaction, so the log entry is kept only if the
                            // commit happens.
                            LogTran.RegistrarConfirmadoCentroMovilidad(this.UoW, fac.id, fac.tipo, fac.numero, fac.fecha, true);

                            tr.Commit();
                        }
                    }
                    catch (Exception endl)
                    {
                        throw endl;
                    }
                }

                // Receipts follow the same lock and version checks, then are validated against the
                // balances of the documents they pay.
                foreach (var reca in this.Recaudos.Where(f => f.sel == true))
                {
                    try
                    {
                        if (DC.Database.GetDbConnection().State != System.Data.ConnectionState.Open) DC.Database.GetDbConnection().Open();
                       
                        using (var tr = DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            if (bloqueoConcurrencia == false && !this.DC.GetLockIndicator())
                            {
                                tr.Rollback();
                                continue;
                            }


                            if (DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=1 WHERE id={0} and versionfila={1}", reca.id, reca.versionfila) == 0)
                            {
                                tr.Rollback();
                                continue;
                            }


                            // Set when any paid document lacks enough balance; mensaje starts with
                            // a fixed prefix and gets one type-number pair per failing document.
                            bool recaudarConFacSalgoInsuficiente = false;
                            string mensaje = "Recaudos invalidados por facturas sin saldo suficiente";
                            // Only accounting lines that point to a related document are checked;
                            // a receipt without such lines is never invalidated.
                            var imps = DC.itcontab.Where(itc => itc.documentID == reca.id && itc.docrelaID.HasValue).
                                Select(itc => new { debito = itc.debito, credito = itc.credito, cuentaID = itc.cuentaID, docrelaID = itc.docrelaID, terceroID = itc.terceroID }).ToList();
                            var fechareci = reca.fecha;
                            foreach (var imp in imps)
                            {
                                {
                                    // evaluar saldos por cabcontxterdoc
                                    var docrlea = imp.docrelaID;

                                    // Parameters bind in array order, so @p0 to @p2 are the
                                    // document, account and third party, and @p3, the receipt
                                    // date, is used as both function arguments.
                                    var saldo = DC.ExecuteDbCommandScalar<decimal?>("SELECT SUM(saldo) as saldo FROM dbo.fnContabSaldosDocumento(@p3,@p3) s WHERE s.docrelaID=@p0 and s.cuentaID=@p1 and s.tercerodocID=@p2",
                                    new object[] { imp.docrelaID, imp.cuentaID, imp.terceroID, fechareci });



                                    // A null sum means no balance rows were found, and that line
                                    // is not treated as insufficient.
                                    if (saldo.HasValue)
                                    {
                                        var docref = DC.documento.Where(d => d.id == docrlea).Select(d => new { tipo = d.tipo, numero = d.numero }).SingleOrDefault();

                                        // Compares the absolute net of the line: a line with
                                        // debito 0 and credito 150 needs a balance of at least
                                        // 150, so a balance of 100 marks the receipt.
                                        if (saldo.GetValueOrDefault() < Math.Abs(imp.debito - imp.credito))
                                        {
                                            recaudarConFacSalgoInsuficiente = true;
                                            // With two failing documents the message becomes the
                                            // prefix followed by ", FV-12, FV-15", using each
                                            // document's tipo and integer numero.
                                            mensaje = string.Format("{0}, {1}-{2}", mensaje, docref.tipo, Convert.ToInt32(docref.numero));
                                        }
                                    }
                                }
                            }

                            // An invalidated receipt gets no imputation and no log; for one
                            // already invalidated nothing is committed, so its sincronizado update
                            // is discarded when the transaction is disposed.
                            if (recaudarConFacSalgoInsuficiente)
                            {
                                if (reca.estado != EstadosFludoc.ReciboInvalidado.Codigo)
                                {
                                    // The status change and the earlier sincronizado update are
                                    // committed together, and the row in memory is updated to
                                    // match afterwards.
                                    WorkFlowHelper.ChangeStatusDocumentDirectly(DC, reca.id, EstadoDocumento.ReciboInvalidado, DC.CurrentUser, mensaje);
                                    tr.Commit();
                                    reca.estado = EstadosFludoc.ReciboInvalidado.Codigo;
                                    reca.MensajeEstado = mensaje;
                                }
                                continue;
                            }
                            else
                            {
                                // A receipt that now passes but was invalidated earlier is moved
                                // back to reviewed, and its state is reread from the database so
                                // the next checks see the new value.
                                if (reca.estado == EstadosFludoc.ReciboInvalidado.Codigo)
                                {
                                    WorkFlowHelper.ChangeStatusDocumentDirectly(DC, reca.id, EstadoDocumento.RevisadoSinAnulacion, DC.CurrentUser);
                                    reca.estado = DC.documento.Where(d => d.id == reca.id).Select(d => d.estadofludoc).Single();
                                }



                                var ret = DocRecaudo.TipospagoChequeDoc(reca.id, DC);

                                // This test uses reca.estado, which for a receipt just restored
                                // from invalidated already carries the restored state, so it also
                                // gets the pending-integration status in this pass.
                                if (!(reca.estado == EstadosFludoc.ReciboInvalidado.Codigo) && esp.IntegracionSiesaUnoEnterprise.Value)
                                {
                                    WorkFlowHelper.ChangeStatusDocumentDirectly(DC, reca.id, EstadoDocumento.RevisadoSinAnulacion_PendienteIntegracionSigo, DC.CurrentUser);
                                }

                                // A post-dated cheque receipt skips imputation and the final flag
                                // update; it only gets its state change, log and commit.
                                if (ret.Any(tp => tp == 6)) // pago con cheque posfechado
                                {
                                    DocRecaudo.Recaudo_setEstadoReciboChequePosf(reca.id, reca.fecha, this.UoW);
                                }
                                else
                                {
                                    if (ret.Any(tp => tp == 2)) // pago con cheque no posfechado
                                    {
                                        DocRecaudo.Recaudo_CambiarEstadoChequesRecibidos(reca.id, this.UoW);
                                    }
                                    
                                    // Imputation runs inside the open transaction, after any
                                    // received-cheque state change.
                                    contabUtil.Imputar(reca.id, reca.clasedoc, false, this.DelegateCreateUoW, this.UoW, null);



                                    // Writes fecha and numexterno from the in-memory row, so
                                    // values edited on screen are persisted here together with the
                                    // reviewed and not-voided flags.
                                    DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=1, revisado=1, anulado=0, fecha={1}, numexterno={2} WHERE id={0}",
                                        reca.id, reca.fecha, reca.numexterno);




                                }   
                                
                                LogTran.RegistrarConfirmadoCentroMovilidad(this.UoW, reca.id, reca.tipo, reca.numero, reca.fecha, true);
                                

                                tr.Commit();
                            }
                        }

                    }
                    catch (Exception e) { throw e; }
                }

                // Transfers are stock-checked before a transaction opens; rows marked
                // modifidenegada are skipped entirely.
                foreach (var tb in this.TrasladosBodega.Where(f => f.sel == true))
                {
                    if (tb.modifidenegada) continue;
                    try
                    {
                        // The document is loaded once and reused both for the stock check and for
                        // costing inside the transaction.
                        var d = await UoW.DocumentoRepo.GetDocumentItartEntityForProcess(tb.id, true);
                        // The inventory note is only needed for the balance check and is disposed
                        // before the transaction starts.
                        using (InventoryNoteDocument note = new InventoryNoteDocumentFactory().Create(d, this.UoW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext))
                        {
                            InventoryTransferBalanceControl controlerExistencia = new InventoryTransferBalanceControl(this.UoW, d, note);
                        
                            var itemSinSaldo = controlerExistencia.ValidarExistenciaParaCrearTraslado();
                            // Missing stock holds the transfer back only when stock control is
                            // enabled; otherwise it is verified even with items lacking balance.
                            if (itemSinSaldo.Any() && this.InventorySettings.ControlExistenciasActivado.Value)
                            {
                                DocumentIDSaldoInsuficiente.Add(tb.id);
                                continue;
                            }
                        }
                        if (DC.Database.GetDbConnection().State != System.Data.ConnectionState.Open) DC.Database.GetDbConnection().Open();
                        using (var tr = DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            // Same lock test as the other loops.
                            if (bloqueoConcurrencia == false && !this.DC.GetLockIndicator()==true)
                            {
                                tr.Rollback();
                                continue;
                            }


                            if (DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=1 WHERE id={0} and versionfila={1}", tb.id, tb.versionfila) == 0)
                            {
                                tr.Rollback();
                                continue;
                            }

                            DC.Database.ExecuteSqlRaw("EXEC [spInventCrearItinvent] @p0", tb.id);

                            // Costing uses the document loaded before the transaction, not a
                            // reload after the inventory procedure.
                            await Costeo.AnalizarYCostearDoc(d, UoW);
                        
                            contabUtil.Imputar(tb.id, tb.clasedoc, true, this.DelegateCreateUoW, this.UoW, null);



                            LogTran.RegistrarConfirmadoCentroMovilidad(this.UoW, tb.id, tb.tipo, tb.numero, tb.fecha, true);

                            tr.Commit();
                        }

                    }
                    catch (Exception endl)
                    {
                        throw endl;
                    }
                }

            }



        }

        /// <summary>
        /// Marks each selected receipt as voided and synchronized with revisado cleared, taking the
        /// note from the row's observacanulacion; observa goes only to the void log.
        /// </summary>
        public async Task DescartarAnulandoDocumentos(string observa=null)
        {
            foreach (var reca in this.Recaudos.Where(f => f.sel == true))
            {
                try
                {
                    // Loaded through the tracked context, so the changes below are saved by
                    // UoW.SaveAsync.
                    var doc = DC.documento.Where(d => d.id == reca.id).SingleOrDefault();
                    doc.revisado = null;
                    doc.sincronizado = true;
                    doc.anulado = true;
                    doc.observac = reca.observacanulacion;
                    // The save and the void log share one transaction scope, and Complete is
                    // reached only if both succeed.
                    using (var tran = TransactionUtil.CrearTransactionScope(System.Transactions.IsolationLevel.ReadCommitted))
                    {
                        await UoW.SaveAsync();
                        LogTran.RegistrarAnulacion(UoW, doc, doc.anulado,observa);
                        tran.Complete();
                    }


                }
                catch (Exception e) { throw e; }
            }

        }

        /// <summary>
        /// Clears the selection only in Facturas; selected receipts and transfers stay marked.
        /// </summary>
        public void DesmarcarPedidos()
        {
            foreach (var d in this.Facturas.Where(f => f.sel == true))
            {
                d.sel = false;
            }
        }

        /// <summary>
        /// For each transfer held back for missing stock, reruns the stock check and sets each
        /// short item's cantidadpres to its warehouse balance, then saves and logs the number of
        /// items changed. An item needing 10 with a balance of 4 ends with cantidadpres 4.
        /// </summary>
        public async Task RecacularSaldoDocumentosConInventarioNegativo()
        {
            try
            {
                foreach (var iddoc in this.DocumentIDSaldoInsuficiente)
                {

                    var d = await UoW.DocumentoRepo.GetDocumentItartEntityForProcess(iddoc,true);
                    using (InventoryNoteDocument note = new InventoryNoteDocumentFactory().Create(d, this.UoW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext))
                    {
                        var itbalancecontrol = new InventoryTransferBalanceControl(this.UoW, d, note);
                        List<ItemStockNegativo> sinsaldo;
                        sinsaldo = itbalancecontrol.ValidarExistenciaParaCrearTraslado();

                        foreach (ItemStockNegativo itemSinSaldo in sinsaldo)
                        {
                            
                            // Only the first line with that article is changed, and First throws
                            // if the document has no such line.
                            var it = d.itarts.First(i => i.articuloID == itemSinSaldo.articuloID);
                            it.cantidadpres = itemSinSaldo.SaldoPorBodega;
                            
                        }
                        // Saved per document with no explicit transaction, so documents handled
                        // before a failure keep their new quantities.
                        this.UoW.DC.SaveChanges();
                        // The count in the message is the number of short items found, for example
                        // three items give "Se recalculo la cantidad de 3 articulos".
                        LogTran.RegistrarRecalculoCantidadTraslado(UoW, d, $"Se recalculo la cantidad de {sinsaldo.Count} articulos");
                    }
                }

            }
            catch (Exception e) { throw e; }
        }
        #endregion

        #region Informes

        /// <summary>
        /// Calls the sales summary database function for the current enterprise and copies each row
        /// into a view row; año, mes and every value field are read with Value, so a null there
        /// throws InvalidOperationException.
        /// </summary>
        public List<ResumenVentasWPView> GetResumenVentasWp(DateTime Perini, DateTime Perfin, string terceroID, string tipodocs, string Vendedores, string areadatosID)
        {
            var x = DC.GetResumenVentasWP(Perini, Perfin, terceroID, tipodocs, Vendedores, areadatosID, DC.CurrentTransactionStrEnterpriseID).
                Select(r => new ResumenVentasWPView()
                {
                    año = r.año.Value,
                    clasedoc = r.clasedoc,
                    fecha = r.fecha,
                    logfecreo = r.logfecreo.ToString(),
                    mes = r.mes.Value,
                    nombremes = r.nombremes,
                    nomter = r.nomter,
                    numero = r.numero,
                    obervac = r.observac,
                    terceroID = r.terceroID,
                    tipo = r.tipo,
                    vrdevol = r.vrdevol.Value,
                    vrdto = r.vrdto.Value,
                    vrretenciones = r.vrretenciones.Value,
                    vrtotal = r.vrtotal.Value
                }).ToList();
            
            return x;
        }

        /// <summary>
        /// Tax breakdown for the same filters; only año, mes, pdto and vriva are read with Value,
        /// while vrdto, piva and vrtotal are copied as they are.
        /// </summary>
        public List<ResumenVentasWPIvasView> GetIvasWp(DateTime Perini, DateTime Perfin, string terceroID, string tipodocs, string Vendedores, string areadatosID)
        {
            var x = DC.GetResumenVentasWPIvas(Perini, Perfin, terceroID, tipodocs, Vendedores, areadatosID, DC.CurrentTransactionStrEnterpriseID).
                Select(r => new ResumenVentasWPIvasView()
                {
                    año = r.año.Value,
                    clasedoc = r.clasedoc,
                    mes = r.mes.Value,
                    nombremes = r.nombremes,
                    nomclasedoc = r.nomclasedoc,
                    nomtar = r.nomtar,
                    nomtipodoc = r.nomtipodoc,
                    numero = r.numero,
                    pdto = r.pdto.Value,
                    piva = r.piva,
                    tipo = r.tipo,
                    vrdto = r.vrdto,
                    vriva = r.vriva.Value,
                    vrtotal = r.vrtotal
                }).ToList();

            return x;
        }

        /// <summary>
        /// Cash summary rows; the function's dto, rete and anticipo columns become vrdto, vrrete
        /// and vranticipo, and a null in any of them throws.
        /// </summary>
        public List<ResumenVentasWPCajaView> GetCajaWp(DateTime Perini, DateTime Perfin, string terceroID, string tipodocs, string Vendedores, string areadatosID)
        {
            var x = DC.GetResumenVentasWPCaja(Perini, Perfin, terceroID, tipodocs, Vendedores, areadatosID, DC.CurrentTransactionStrEnterpriseID).
                Select(r => new ResumenVentasWPCajaView()
                {
                    año = r.año.Value,
                    mes = r.mes.Value,
                    nombremes = r.nombremes,
                    nomter = r.nomter,
                    nomtipodoc = r.nomtipodoc,
                    numero = r.numero,
                    tipo = r.tipo,
                    vrdto = r.dto.Value,
                    vrrete = r.rete.Value,
                    vranticipo = r.anticipo.Value,
                    docrela=r.docrela
                }).ToList();

            return x;
        }

        /// <summary>
        /// Accounting summary with debit and credit per account; both are read with Value, so a
        /// null amount throws.
        /// </summary>
        public List<ResumenVentasWPContabView> GetcontabWp(DateTime Perini, DateTime Perfin, string terceroID, string tipodocs, string Vendedores, string areadatosID)
        {
            var x = DC.GetResumenVentasWPContab(Perini, Perfin, terceroID, tipodocs, Vendedores, areadatosID, DC.CurrentTransactionStrEnterpriseID).
                Select(r => new ResumenVentasWPContabView()
                {
                    año = r.año.Value,
                    debito = r.debito.Value,
                    credito = r.credito.Value,
                    cuentaID = r.cuentaID,
                    mes = r.mes.Value,
                    nombremes = r.nombremes,
                    nomcuenta = r.nomcuenta,
                    nomtipodoc = r.nomtipodoc,
                    numero = r.numero,
                    tipo = r.tipo
                }).ToList();
            
            return x;
        }

        /// <summary>
        /// Discount detail per article; the function's articulo column becomes nomart, and
        /// cantidad, pdto and the amounts must not be null.
        /// </summary>
        public List<ResumenVentasWPDtoView> GetDescuentosWp(DateTime Perini, DateTime Perfin, string terceroID, string tipodocs, string Vendedores, string areadatosID)
        {
            var x = DC.GetResumenVentasWPDto(Perini, Perfin, terceroID, tipodocs, Vendedores, areadatosID, DC.CurrentTransactionStrEnterpriseID).
                Select(r => new ResumenVentasWPDtoView()
                {
                    año = r.año.Value,
                    mes = r.mes.Value,
                    nombremes = r.nombremes,
                    articuloID = r.articuloID,
                    cantidad = r.cantidad.Value,
                    nomart = r.articulo,
                    nomter = r.nomter,
                    pdto = r.pdto.Value,
                    piva = r.piva,
                    terceroID = r.terceroID,
                    vrdto = r.vrdto.Value,
                    numero = r.numero,
                    tipo = r.tipo,
                    vriva = r.vriva.Value,
                    vrtotal = r.vrtotal.Value,
                    nomtipodoc = r.nomtipodoc
                }).ToList();
            
            return x;
        }

        /// <summary>
        /// Passes the cash count values as strings to the database function, with no enterprise
        /// filter; orden is read with Value, so a null order throws.
        /// </summary>
        public List<ResumenVentasWPConteoView> GetConteoCajaWp(string VrEfectivo, string VrTarjetas, string VrOtros, string Tarjetas, string Otros, string VrTotalConteo, string VrBase)
        {
            var x = DC.GetConteoCaja(VrEfectivo, VrTarjetas, VrOtros, Tarjetas, Otros, VrTotalConteo, VrBase).
                Select(r => new ResumenVentasWPConteoView()
                {
                    item = r.item,
                    orden = r.orden.Value,
                    valor = r.valor
                }).ToList();
            
            return x;
        }
        #endregion
    }
}
