using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    // Called by GestionDespachoPedido.ChangeStatusSalesOrder only: the line-level moves of a
    // sales order in the dispatch flow (reject, cancel, return, release separation, approve) and the two
    // closing steps (kit synchronisation, document state/observation). Each move changes the line through
    // ERP.Core.WorkFlowHelper and remembers the order, so the closing steps work on every order touched;
    // nothing is saved here (the caller saves once at the end).
    public partial class AprobacionAutom
    {
        private readonly List<documento> documentosAfectados = new List<documento>();
        private readonly List<string> observacionesAfectados = new List<string>();

        /// <summary>Builds the approver without a parameter container (line moves only; conversions need one).</summary>
        public AprobacionAutom(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW) : this(UoW, delegateCreateUoW, null) { }

        /// <summary>The factory of units of work this approver was built with.</summary>
        public Func<UnitOfWorkEF> DelegateCreateUow => DelegateCreateUoW;

        private documento DocumentoDe(itart it)
        {
            var doc = documentosAfectados.FirstOrDefault(d => d.id == it.documentID);
            if (doc != null) return doc;
            doc = it.documento ?? OC.documento.Find(it.documentID);
            if (doc == null) throw new ApplicationException($"No se encontró el documento {it.documentID} del ítem {it.id}");
            documentosAfectados.Add(doc);
            return doc;
        }

        private async Task CambiarEstadoLinea(itart it, EstadoDocumento? estadoEsperado, EstadoDocumento nuevoEstado, string observacion, int milisegundos = -1)
        {
            if (it == null) throw new ArgumentNullException(nameof(it));
            if (estadoEsperado.HasValue && it.estado != (short)estadoEsperado.Value)
                throw new ApplicationException($"El ítem {it.id} no está en estado {estadoEsperado.Value}; está en {(EstadoDocumento)it.estado}");
            var doc = DocumentoDe(it);
            await WorkFlowHelper.ChangeStatusItart(OC, doc, it, nuevoEstado, OC.CurrentUser, observacion, GetNewServerDateWithElapsedTime(milisegundos));
            observacionesAfectados.Add($"Ítem {it.orden}: {estadoEsperado.GetValueOrDefault()} -> {nuevoEstado}" + (string.IsNullOrEmpty(observacion) ? "" : $" ({observacion})"));
        }

        // The order line a rejected line came from goes back to Activado, so it can be handled again.
        private async Task DevolverLineaPadre(itart it, int? itpedADevolverID, string observacion)
        {
            if (itpedADevolverID == null) return;
            var padre = OC.itart.Local.FirstOrDefault(t => t.id == itpedADevolverID) ?? OC.itart.Find(itpedADevolverID.Value);
            if (padre == null) throw new ApplicationException($"No se encontró el ítem {itpedADevolverID} a devolver");
            padre.estadoproceso = 0;
            await CambiarEstadoLinea(padre, null, EstadoDocumento.Activado, observacion ?? $"Devuelto por rechazo del ítem {it.orden}");
        }

        /// <summary>Rejects a line waiting for unit weighing (PesajeUnidad) and returns its parent line.</summary>
        public async Task RechazarPesajeDeUnidadAsync(itart it, int? itpedADevolverID, string observacion, bool sincronizarKit, DateTime? fecha, bool guardar)
        {
            await CambiarEstadoLinea(it, EstadoDocumento.PesajeUnidad, EstadoDocumento.Rechazado, observacion ?? "Rechazado en pesaje de unidad");
            await DevolverLineaPadre(it, itpedADevolverID, observacion);
            await Cerrar(it, sincronizarKit, guardar);
        }

        /// <summary>
        /// Rejects a separated line (Separado): the separation is dropped (processing state back to 0, direct
        /// dispatch link cleared) and the parent line is returned.
        /// </summary>
        public async Task RechazarItSeparadoAsync(itart it, int? itpedADevolverID, string observacion, int milisegundos,
            bool guardar, DateTime? fecha, string usuario, string observacionDoc, bool sincronizarKit, bool validarDocumento, bool liberarSeparado)
        {
            if (liberarSeparado) LiberarSeparado(it);
            await CambiarEstadoLinea(it, EstadoDocumento.Separado, EstadoDocumento.Rechazado, observacion ?? "Rechazado el separado", milisegundos);
            await DevolverLineaPadre(it, itpedADevolverID, observacion);
            if (!string.IsNullOrEmpty(observacionDoc)) observacionesAfectados.Add(observacionDoc);
            if (validarDocumento) ActualizarObservacionDocYValidarEstados();
            await Cerrar(it, sincronizarKit, guardar);
        }

        /// <summary>Releases the separated quantity of a Separado line and leaves it Activado to be separated again.</summary>
        public void RechazarItSeparado_EliminarSeparado_DejarActivo(itart it, string observacion)
        {
            LiberarSeparado(it);
            CambiarEstadoLinea(it, EstadoDocumento.Separado, EstadoDocumento.Activado, observacion ?? "Separado liberado, ítem activado").GetAwaiter().GetResult();
        }

        private void LiberarSeparado(itart it)
        {
            it.estadoproceso = 0;
            if (it.despachodirecto != false)
            {
                it.despachodirecto = null;
                var rela = UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(it.id);
                if (rela != null)
                {
                    rela.itremidespID = null;
                    rela.itcompraID = null;
                }
            }
        }

        /// <summary>Rejects a line approved by credit/warehouse (AprobadoCreditoBodega) and returns its parent line.</summary>
        public void Devolver(itart it, int? itpedADevolverID)
        {
            CambiarEstadoLinea(it, EstadoDocumento.AprobadoCreditoBodega, EstadoDocumento.Rechazado, "Devuelto").GetAwaiter().GetResult();
            DevolverLineaPadre(it, itpedADevolverID, null).GetAwaiter().GetResult();
        }

        /// <summary>Rejects a line waiting for a purchase (DemoraCompra) and returns its parent line.</summary>
        public async Task RechazarItDemoraCompraAsync(itart it, int? itpedADevolverID, string observacion, bool guardar, DateTime? fecha)
        {
            await CambiarEstadoLinea(it, EstadoDocumento.DemoraCompra, EstadoDocumento.Rechazado, observacion ?? "Rechazado en demora de compra");
            await DevolverLineaPadre(it, itpedADevolverID, observacion);
            await Cerrar(it, false, guardar);
        }

        /// <summary>Cancels a line waiting for a purchase whose reference is missing (DemoraCompra -> Cancelado).</summary>
        public async Task CancelarItPedConReferenciaFaltanteAsync(itart it, int? itpedADevolverID, string observacion)
        {
            await CambiarEstadoLinea(it, EstadoDocumento.DemoraCompra, EstadoDocumento.Cancelado, observacion ?? "Cancelado por referencia faltante");
            await DevolverLineaPadre(it, itpedADevolverID, observacion);
        }

        /// <summary>
        /// Approves the order of the line: the order's lines approved by credit/warehouse are converted into the
        /// invoice (or dispatch note, when the distribution center issues notes) set in the parameter container.
        /// </summary>
        public async Task<documento> AprobarPedidoVentaAsync(itart it, Func<UnitOfWorkEF> delegateCreateUow)
        {
            if (it == null) throw new ArgumentNullException(nameof(it));
            if (AprobacionAutomParamContainer == null) throw new ApplicationException("No se ha definido la parametrización de aprobación automática");
            if (delegateCreateUow != null) DelegateCreateUoW = delegateCreateUow;
            var doc = DocumentoDe(it);
            var ids = (doc.itarts ?? new List<itart>()).Where(t => t.estado == (short)EstadoDocumento.AprobadoCreditoBodega).Select(t => t.id).ToList();
            if (!ids.Contains(it.id)) ids.Add(it.id);
            var nuevoEstado = AprobacionAutomParamContainer.GenerarRemisionParaDespachoPedidoDeVenta ? EstadoDocumento.ReservadaSalida : EstadoDocumento.Aprobado;
            return await ConvertirPedidoAFacturaORemisionAsync(nuevoEstado, AprobacionAutomParamContainer.EstadoCotizacion, doc.id, ids);
        }

        private async Task Cerrar(itart it, bool sincronizarKit, bool guardar)
        {
            if (sincronizarKit) await WorkFlowHelper.SincronizarEstadoItartsKit(OC, DocumentoDe(it), GetNewServerDateWithElapsedTime(-1), OC.CurrentUser);
            if (guardar) await OC.SaveChangesAsync();
        }

        /// <summary>Components of every kit in the orders touched take their kit's state.</summary>
        public void SincronizarEstadoItartsKit()
        {
            foreach (var doc in documentosAfectados)
                WorkFlowHelper.SincronizarEstadoItartsKit(OC, doc, GetNewServerDateWithElapsedTime(-1), OC.CurrentUser).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Each order touched takes the least advanced state of its lines in the approval flow, with the line
        /// changes made here as the observation of the state change.
        /// </summary>
        public void ActualizarObservacionDocYValidarEstados()
        {
            var observacion = string.Join("; ", observacionesAfectados);
            foreach (var doc in documentosAfectados)
            {
                var estado = WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(doc, (doc.itarts ?? new List<itart>()).ToList());
                WorkFlowHelper.ChangeStatusDocument(OC, doc, estado, OC.CurrentUser, observacion, GetNewServerDateWithElapsedTime(-1));
            }
            observacionesAfectados.Clear();
        }
    }

    public partial class AprobacionAutomParamContainer
    {
        /// <summary>Whether taxes and balances are reconciled on conversion (GestionDespachoPedido.RemisionarPedidosDeDespachoDirectoPendientes).</summary>
        public bool OpConciliaImpuestosSaldos { get; set; }
        /// <summary>Whether a paid cash-on-delivery order must have its receipt checked (the payment form's contraentrega).</summary>
        public bool OpPedidoContraEntregaPagada_ValidarRecibo { get; set; }
        /// <summary>Row-version control value of the row being handled; callers pass null (no control).</summary>
        public object ControlFilaActual { get; set; }

        /// <summary>Container for the flow state given as the automatic-approval field value (EstadosFludoc code), with the options the dispatch flow passes.</summary>
        public AprobacionAutomParamContainer(UnitOfWorkEF UoW, string aprobacionAutomaticaCampoTabla, bool opConciliaImpuestosSaldos = false,
            bool opPedidoContraEntregaPagada_ValidarRecibo = false, object ControlFilaActual = null)
            : this(UoW, estadofldoc: aprobacionAutomaticaCampoTabla)
        {
            OpConciliaImpuestosSaldos = opConciliaImpuestosSaldos;
            OpPedidoContraEntregaPagada_ValidarRecibo = opPedidoContraEntregaPagada_ValidarRecibo;
            this.ControlFilaActual = ControlFilaActual;
        }
    }
}
