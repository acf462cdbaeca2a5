/*
 * Runs batch operations over sales orders: approval, disapproval, reversion to the initial state,
 * and manual commercial or portfolio approval and disapproval. Each order gets its own
 * SalesOrderApprovalWorkFlow, built over a fresh unit of work from the factory delegate, with this
 * manager passed in as shared context. The constructor loads logistics, inventory and sales
 * settings from the injected unit of work, builds the approval-flow settings, records the server
 * time and starts a stopwatch. The approval text log, the list of problem details and the progress
 * event are shared by all orders in a batch. ParticionarPedidoPorDifBodega works separately: it
 * moves lines outside the main warehouse into a new document and trims the original order.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Integration.Model.Approval;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;
using ERPContext = ERP.DAL.Core.ERPContext;

namespace Pritetra.WelneDor
{
    public class SalesOrderWorkFlowManager
    {
        /// <summary>
        /// Factory for units of work; every batch method calls it once per order and disposes the
        /// result, so each order is processed in its own context apart from UoW and DC.
        /// </summary>
        Func<UnitOfWorkEF> DelegateCreateUoW;
        public delegate void ReportaProgresoAprobacionEventHandler(string title, string message);
        /// <summary>
        /// Raised through RaiseReportProgressApproval; in this class only EjecutarAprobacionPedidos
        /// raises it, once per order that was approved.
        /// </summary>
        public event ReportaProgresoAprobacionEventHandler? ReportaProgresoAprobacion;

        /// <summary>
        /// Context of the injected unit of work; the settings objects and
        /// ParticionarPedidoPorDifBodega use it, not the per-order units.
        /// </summary>
        public ERPContext DC { get; set; }
        public UnitOfWorkEF UoW { get; set; }

        public LogisticsDistributionCenterSettings ParametrosCEDI;
        public InventoryCompanySettings ParametrosInventario;
        public SalesCompanySettings ParametrosVenta;

        public documento? Documentoventa { get; set; }
        public SalesOrderApprovalFlowSetting ApprovalFlowSett { get; set; }

        public DateTime FechaServidor { get; set; }
        public string NombreBaseDatosEmpresa { get; set; }
        private Stopwatch Watch { get; set; }
        public bool HuboCambios;
        public bool EstadoCotizacion { get; set; }
        private empresaactualEnum? _empresaactualE { get; set; } = null;

        /// <summary>
        /// Resolved lazily from the database name and cached in _empresaactualE. The checks run in
        /// a fixed order and the first match wins, so a name containing both "ecg" and "mirezo"
        /// gives ECG. Contains is ordinal and case-sensitive, so "Brirotix" with a capital letter
        /// falls through to Otra. No branch here returns Ixnezo.
        /// </summary>
        public empresaactualEnum EmpresaCediActualE       // this will be how we are going to check which company we are running
        {
            get
            {
                if (_empresaactualE == null)
                {
                    if (NombreBaseDatosEmpresa.Contains("brirotix"))
                    {
                        _empresaactualE = empresaactualEnum.Brirotix;
                    }
                    else if (NombreBaseDatosEmpresa.Contains("ecg"))
                    {
                        _empresaactualE = empresaactualEnum.ECG;
                    }
                    else if (NombreBaseDatosEmpresa.Contains("cyrivik"))
                    {
                        _empresaactualE = empresaactualEnum.Cyrivik;
                    }
                    else if (NombreBaseDatosEmpresa.Contains("mirezo"))
                    {
                        _empresaactualE = empresaactualEnum.Mirezo;
                    }
                    else
                        _empresaactualE = empresaactualEnum.Otra;
                }

                return _empresaactualE.Value;
            }
        }

        public bool CEDICyrivik { get; set; }
        public bool CerrarUIAlTerminarProceso { get; set; }
        public bool GestionaPedidoDespachoDirecto { get; set; }
        public string TipdocSegmenta { get; set; }


        public string BodegaDevolucionID { get; set; }

        public bool NOValidarCupoCeroCliente { get; set; }

        public StringBuilder LogAprobacion { get; set; }
        public List<ProblemDetail> LogCediProblems { get; set; } = new List<ProblemDetail>();

        public LogTaskListener LogListener;

        //Constructor
        public SalesOrderWorkFlowManager(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, string estadofldoc = null, bool estadoCotizacion = false)
        {
            // The unit of work is mandatory because the context, all three settings objects and
            // the database name are taken from it.
            if (UoW == null) throw new ArgumentNullException("UoW", "No se especificó el UnitOfWork para el objeto SalesOrderApprovalWorkFlow");
            this.UoW = UoW;
            this.DC = UoW.DC;
            DelegateCreateUoW = delegateCreateUoW;

            this.ParametrosCEDI = new LogisticsDistributionCenterSettings(UoW);
            this.ParametrosInventario = new InventoryCompanySettings(UoW);
            this.ParametrosVenta = new SalesCompanySettings(UoW);
            LogAprobacion = new StringBuilder();
            // The database name of the open connection drives both EmpresaCediActualE and the
            // special-company initialisation of ApprovalFlowSett.
            this.NombreBaseDatosEmpresa = DC.Database.GetDbConnection().Database;
            TipdocSegmenta = this.ParametrosCEDI.TipodocPredetSegmentaPedidos.Value;
            this.EstadoCotizacion = estadoCotizacion;
            // Server time is captured once, here; every order in a batch sees the same
            // FechaServidor.
            FechaServidor = DC.GetDateTimeWithElapsedTime();
            Watch = Stopwatch.StartNew();

            RegisterLog($"Se inicia la aprobación {FechaServidor}");
            RegisterLog("");

            // Se carga la configuración del flujo desde los parámetros
            ApprovalFlowSett = new SalesOrderApprovalFlowSetting();
            // Company-specific defaults are applied first, so the four parameter flags set next
            // overwrite those four properties.
            ApprovalFlowSett.InitializeSettingsForSpecialCompanies(NombreBaseDatosEmpresa);

            ApprovalFlowSett.ExecuteCommercialApproval = ParametrosCEDI.FlujoAprobacionPedidoEjecutarAprobacionComercial.Value;
            ApprovalFlowSett.ExecutePortfolioApproval = ParametrosCEDI.FlujoAprobacionPedidoEjecutarAprobacionCartera.Value;
            ApprovalFlowSett.ExecuteSeparationOfInventoryUnits = ParametrosCEDI.FlujoAprobacionPedidoEjecutarSeparacionInventario.Value;
            ApprovalFlowSett.ApproveAndConfirmPhysicalSeparationWithoutRunningFlow = ParametrosCEDI.FlujoAprobacionPedidoAprobarSinEjecutarFlujo.Value;
            var CfgFlujoAprob = ParametrosCEDI.SalesOrderApprovalFlowSetting.Value; // Si la configuración que el usuario definió almacenada en los parámetros, ésta tiene prioridad sobre la anterior
            // A non-empty stored JSON configuration replaces the whole settings object, discarding
            // both the company defaults and the four flags set above.
            if (!String.IsNullOrEmpty(CfgFlujoAprob))
                ApprovalFlowSett = Fennetix.Common.Serialization.JsonSerialization.Deserialize<SalesOrderApprovalFlowSetting>(CfgFlujoAprob);

            CEDICyrivik = ParametrosCEDI.CEDICyrivik.Value;
            NOValidarCupoCeroCliente = ParametrosVenta.NOValidarCupoCeroCliente.Value;

            // LoggingElapsedTime is static, so resetting the accumulated time and flags here
            // affects every manager in the process, not just this instance.
            Fennetix.Common.Core.LoggingElapsedTime.TimeAccumulated = new TimeSpan();
            Fennetix.Common.Core.LoggingElapsedTime.Enabled = false;
            Fennetix.Common.Core.LoggingElapsedTime.TraceOnlySaveChangesAndExecuteCommand = true;
            if (Fennetix.Common.Core.LoggingElapsedTime.Enabled)
            {
                LogListener = new LogTaskListener();
                Trace.AutoFlush = true;
                Trace.Listeners.Add(LogListener);
            }
        }


        /// <summary>
        /// Null-conditional invoke: with no subscribers, the call does nothing.
        /// </summary>
        public void RaiseReportProgressApproval(string title, string message)
        {
            ReportaProgresoAprobacion?.Invoke(title, message);
        }

        /// <summary>
        /// Each message becomes its own line; an empty string adds a blank line, as the constructor
        /// does after the start message.
        /// </summary>
        public void RegisterLog(string message)
        {
            LogAprobacion.AppendLine(message);
        }

        /// <summary>
        /// Problems accumulate across all orders of the batch because the list lives on the
        /// manager, not on each workflow.
        /// </summary>
        public void RegisterLogCediProblem(string? articleID, string? articleName, string message)
        {
            LogCediProblems.Add(new ProblemDetail { ArticleID = articleID, ArticleName = articleName, Message = message });
        }

        /// <summary>
        /// Returns how many orders were approved; orders whose workflow returns false are skipped
        /// without a progress message. The counter counts successes, not positions: with 3 orders
        /// where only the second succeeds, the single message reads "Finalizado 1 de 3". The trace
        /// is finalised once, after the whole batch.
        /// </summary>
        public async Task<int> EjecutarAprobacionPedidos(List<PedidoVentaAprobaResult> pedidosResults)
        {
            int nafecta = 0;
            int nTotal = pedidosResults.Count;
            foreach (var pedapr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    var SalesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    if (await SalesOrderApprovalWorkFlow.EjecutarAprobacionPedido(pedapr))
                    {
                        nafecta++;
                        RaiseReportProgressApproval(pedapr.tipo + "-" + pedapr.numero, $"Finalizado {nafecta} de {nTotal}");
                    }
                }
            }
            Fennetix.Common.Core.LoggingElapsedTime.FinalizeTrace(false);
            return nafecta;
        }

        /// <summary>
        /// Returns the number of orders for which the disapproval workflow returned true; no
        /// progress event is raised.
        /// </summary>
        public async Task<int> EjecutarDesaprobacionPedidos(List<PedidoVentaAprobaResult> pedidosResults)
        {
            int nafecta = 0;
            foreach (var pedapr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    var SalesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    if (await SalesOrderApprovalWorkFlow.EjecutarDesaprobacionPedido(pedapr))
                    {
                        nafecta++;
                    }
                }
            }
            return nafecta;
        }

        /// <summary>
        /// Returns the number of orders successfully reverted to their initial state; each runs in
        /// its own unit of work.
        /// </summary>
        public async Task<int> EjecutarReversionAEstadoInicialPedidos(List<PedidoVentaAprobaResult> pedidosResults)
        {
            int nafecta = 0;
            foreach (var pedapr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    var SalesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    if (await SalesOrderApprovalWorkFlow.EjecutarReversionAEstadoInicialPedido(pedapr))
                    {
                        nafecta++;
                    }
                }
            }
            return nafecta;
        }

        /// <summary>
        /// Unlike the approval methods, this counts orders whose per-order result is greater than
        /// zero and returns that tally, not the number processed.
        /// </summary>
        public int EjecutarAprobacionComercialManualPedidos(List<PedidoVentaAprobaResult> pedidosResults)
        {
            var numeroErrores = 0;
            foreach (var pr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    SalesOrderApprovalWorkFlow salesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    var res = salesOrderApprovalWorkFlow.EjecutarAprobacionComercialManualPedido(pr);
                    if (res > 0)
                        numeroErrores++;
                }
            }
            return numeroErrores;
        }

        /// <summary>
        /// The anular flag is passed unchanged to every order; the return value counts orders whose
        /// result is greater than zero.
        /// </summary>
        public async Task<int> EjecutarDesaprobarComercialPedidos(List<PedidoVentaAprobaResult> pedidosResults, bool anular = false)
        {
            var numeroErrores = 0;
            foreach (var pr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    SalesOrderApprovalWorkFlow salesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    var res = await salesOrderApprovalWorkFlow.EjecutarDesaprobarComercialPedido(pr, anular);
                    if (res > 0)
                        numeroErrores++;
                }
            }
            return numeroErrores;
        }

        /// <summary>
        /// Counts orders whose portfolio disapproval returned a value greater than zero.
        /// </summary>
        public async Task<int> EjecutarDesaprobarCarteraPedidos(List<PedidoVentaAprobaResult> pedidosResults)
        {
            var numeroErrores = 0;
            foreach (var pr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    SalesOrderApprovalWorkFlow salesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    var res = await salesOrderApprovalWorkFlow.EjecutarDesaprobarCarteraPedido(pr);
                    if (res > 0)
                        numeroErrores++;
                }
            }
            return numeroErrores;
        }

        /// <summary>
        /// Synchronous like the manual commercial variant; counts orders whose manual portfolio
        /// approval returned more than zero.
        /// </summary>
        public int EjecutarAprobacionCarteraManualPedidos(List<PedidoVentaAprobaResult> pedidosResults)
        {
            var numeroErrores = 0;
            foreach (var pr in pedidosResults)
            {
                using (UnitOfWorkEF uowEx = DelegateCreateUoW())
                {
                    SalesOrderApprovalWorkFlow salesOrderApprovalWorkFlow = new SalesOrderApprovalWorkFlow(this, uowEx, DelegateCreateUoW);
                    var res = salesOrderApprovalWorkFlow.EjecutarAprobacionCarteraManualPedido(pr);
                    if (res > 0)
                        numeroErrores++;
                }
            }
            return numeroErrores;
        }

        /// <summary>
        /// Reuses the tracked entity graph of doc to insert a new document holding only lines from
        /// other warehouses, then reloads the original by id and strips those lines from it.
        /// Because docAnterior is the same object as doc, the returned value is the new document
        /// after saving. When every line is in the main warehouse, doc is returned untouched and
        /// nothing is saved.
        /// </summary>
        public async Task<documento> ParticionarPedidoPorDifBodega(documento doc)
        {
            int docorigenID = doc.id;

            string bodegaPrincipalID = ParametrosInventario.BodegaPrincipalID.Value;


            // Snapshot taken before any mutation, so the later membership test compares against
            // the original set of lines.
            var itartsConBodDif = doc.itarts.Where(it => it.bodegaID != bodegaPrincipalID).ToList();
            // Payment lines are copied to a list before the graph is re-marked as added.
            var itfpagos = doc.itfpagos.ToList();

            if (itartsConBodDif.Any())
            {
                // Cambiar estado del pedido original al estado ANTERIOR a SOLICITADO
                var EstadoAnterior = WorkFlowHelper.GetPreviousStateDocument(DC, doc);

                // Marking the header as Added, together with id -1 below, makes the save insert a
                // new row instead of updating the original.
                DC.Entry(doc).State = EntityState.Added;

                var docAnterior = doc;

                // Sync, review and external-number values are cleared so the new document does not
                // inherit them from the original.
                docAnterior.id = -1;
                docAnterior.sincfox = null;
                docAnterior.revisado = null;
                docAnterior.numexterno = null;


                // A partially delivered previous state is not carried over; the new document
                // starts as CreadoMasReservado instead.
                if (EstadoAnterior == EstadoDocumento.ParcialmenteEntregado)
                {
                    WorkFlowHelper.ChangeStatusDocument(DC, docAnterior, EstadoDocumento.CreadoMasReservado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                }
                else
                {
                    WorkFlowHelper.ChangeStatusDocument(DC, docAnterior, EstadoAnterior, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                }


                // SingleOrDefault returns null when no type has code "PN00", which triggers the
                // exception below, and throws if more than one does.
                var td = DC.tipodoc.Where(t => t.codigo == "PN00").SingleOrDefault();
                if (td == null)
                    throw new ApplicationException("No se especificó un tipo de documento vàlido para la creación del nuevo documento con bodega diferente");
                docAnterior.tipodoc = td;

                // The sales-document wrapper is built over the same object, so AddItart and the
                // totals act on docAnterior directly.
                var sd = SalesDocumentFactory.Create(docAnterior, UoW, DelegateCreateUoW);

                sd.CalculoVerticalItart();


                // The header warehouse is taken from the first line whose warehouse differs from
                // the main warehouse, since only those lines remain on the new order.
                docAnterior.bodegaID = itartsConBodDif.First().bodegaID;

                // Iterates over a copy because lines are removed from docAnterior.itarts inside
                // the loop.
                foreach (var i in docAnterior.itarts.ToList())
                {
                    if (itartsConBodDif.Contains(i))
                    {
                        // Lines for other warehouses are re-inserted with id -1 under the new
                        // document.
                        DC.Entry(i).State = EntityState.Added;
                        i.id = -1;
                        sd.AddItart(i, true, false, true); // el bool skipSr indica que no vamos a copiar el SerialRemision del primer registro
                    }
                    else
                    {
                        // Main-warehouse lines are detached and removed so they stay only on the
                        // original order.
                        DC.Entry(i).State = EntityState.Detached;
                        docAnterior.itarts.Remove(i);
                    }
                }

                // All payment lines are duplicated onto the new document, whichever warehouse they
                // relate to.
                foreach (var itfp in itfpagos.ToList())
                {
                    DC.Entry(itfp).State = EntityState.Added;
                    itfp.id = -1;
                }
                // Totals are recalculated after the line set changed, before the zero check.
                sd.CalculoVerticalItart();

                // A new document whose total comes out to exactly zero is saved already voided.
                if (sd.Documento.vrtotal == 0m)
                    docAnterior.anulado = true;

                var dsm = new DocSaveManager(UoW, docAnterior);
                // The new document takes a fresh main consecutive number.
                await dsm.SaveDocumentAsync(true, TipoConsecNuevoDoc.NuevoNumeroPrincipal);


                // Actualizar el pedido original dejando sólo las unidades correspondiente a la bodega principal
                var doco = DC.documento.Where(d => d.id == docorigenID).SingleOrDefault();
                // The original is queried again by its saved id because the in-memory object now
                // represents the new document.
                var sddoc = SalesDocumentFactory.Create(doco, UoW, DelegateCreateUoW);

                foreach (var i in doco.itarts.ToList())
                {
                    if (i.bodegaID != bodegaPrincipalID)
                    {
                        // Only non-main-warehouse lines are removed, leaving the original with the
                        // main-warehouse units.
                        sddoc.RemoveItart(i, false, true);
                    }
                }

                // The original is moved back to the previous state only when its stored state
                // differs, which avoids a redundant status change.
                if ((int)EstadoAnterior != doco.estado)
                {
                    WorkFlowHelper.ChangeStatusDocument(DC, doco, EstadoAnterior, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                }

                UoW.BulkSaveChanges(); // el BulkSaveChanges evita verificar la vigencia de la columna RowVersion
            }

            // After a split this is the new document, not the original order.
            return doc;
        }

        /// <summary>
        /// Values returned by EmpresaCediActualE; Otra is the fallback when no known name fragment
        /// matches.
        /// </summary>
        public enum empresaactualEnum
        {
            Brirotix,
            ECG,
            Otra,
            Cyrivik,
            Mirezo,
            Ixnezo,
        }
    }
}
