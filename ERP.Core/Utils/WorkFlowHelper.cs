using System.Globalization;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>
    /// State changes of documents and items. The new state is written on the document (estado,
    /// estadofludoc, fechaestado) or the item, and each change of a document leaves a row in its status history
    /// (flujodoc: state, date and time, user and observation). Nothing is saved here: the caller saves
    /// the context.
    /// </summary>
    public static class WorkFlowHelper
    {
        private static int EstadoDe(object entity, string campo = "estado")
        {
            var v = EntityMapper.Get(entity, campo);
            if (v == null) return 0;
            if (v is bool b) return b ? 1 : 0;
            return int.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), out var i) ? i : 0;
        }

        private static string Observacion(string usuario, string observacion)
        {
            return string.IsNullOrEmpty(usuario) ? observacion : $"[{usuario}] {observacion}".Trim();
        }

        /// <summary>
        /// Sets the document state and records the change in its history; returns the history row. A state with a
        /// code of the old flow sets that code (estadofludoc); any other state clears a code a state left there and
        /// keeps the others (those of the approval flow).
        /// </summary>
        public static flujodoc ChangeStatusDocument(this ERPContext dc, documento doc, EstadoDocumento nuevoEstado, string usuario, string observacion = null, DateTime? fechaAlteracion = null)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            var cuando = fechaAlteracion ?? DateTime.Now;
            EntityMapper.Set(doc, "estado", (int)nuevoEstado);
            if (CodigosFludoc.TryGetValue(nuevoEstado, out var codigo)) doc.estadofludoc = codigo;
            else if (CodigosFludoc.ContainsValue(doc.estadofludoc)) doc.estadofludoc = null;
            doc.fechaestado = cuando;
            doc.logusumodi = usuario ?? doc.logusumodi;
            var flujo = new flujodoc { documentID = doc.id, fechahora = cuando, observac = Observacion(usuario, observacion) };
            EntityMapper.Set(flujo, "estado", (int)nuevoEstado);
            doc.flujodocs ??= new List<flujodoc>();
            doc.flujodocs.Add(flujo);
            if (dc != null && doc.id > 0) dc.Set<flujodoc>().Add(flujo);
            return flujo;
        }

        /// <summary>The same change of state, dated with the date the caller gives (manualdate).</summary>
        public static flujodoc ChangeStatusDocument(ERPContext dc, documento doc, EstadoDocumento nuevoEstado, string usuario, DateTime? manualdate, string observacion = null)
            => ChangeStatusDocument(dc, doc, nuevoEstado, usuario, observacion, manualdate);

        /// <summary>Sets the state of the document with the given id (read from the context).</summary>
        public static flujodoc ChangeStatusDocumentDirectly(ERPContext dc, int documentoID, EstadoDocumento nuevoEstado, string usuario, string observacion = null, DateTime? fecha = null)
        {
            var doc = dc.Set<documento>().Local.FirstOrDefault(d => d.id == documentoID) ?? dc.Set<documento>().FirstOrDefault(d => d.id == documentoID)
                      ?? throw new Exceptions.ValidationException($"No existe el documento con id {documentoID}.");
            return ChangeStatusDocument(dc, doc, nuevoEstado, usuario, observacion, fecha);
        }

        /// <summary>Sets the state of an item (and the document's state date); true when the item's state changed.</summary>
        /// With estadoEsFacturacion the state is one of the programmed-billing flow and goes to the
        /// item's estadofactuprog (see <see cref="ChangeStatusFactuPrograItart"/>) instead of its estado.
        public static async Task<bool> ChangeStatusItart(ERPContext dc, documento doc, itart it, EstadoDocumento nuevoEstado, string usuario, string observacion = null, DateTime? fecha = null, bool sincronizarKit = false, bool estadoEsFacturacion = false)
        {
            if (it == null) throw new ArgumentNullException(nameof(it));
            if (estadoEsFacturacion)
            {
                var antes = it.estadofactuprog;
                ChangeStatusFactuPrograItart(dc, doc, it, nuevoEstado, usuario, observacion, fecha);
                return antes != it.estadofactuprog;
            }
            var cuando = fecha ?? DateTime.Now;
            var anterior = EstadoDe(it);
            EntityMapper.Set(it, "estado", (int)nuevoEstado);
            EntityMapper.Set(it, "fechaestado", cuando);
            if (!string.IsNullOrEmpty(observacion)) it.detalle = observacion;
            if (sincronizarKit && doc != null) await SincronizarEstadoItartsKit(dc, doc, cuando, usuario);
            return anterior != (int)nuevoEstado;
        }

        /// <summary>
        /// Sets the state of an item as above; with a code of the old document flow (estadofludoc) the
        /// item's document takes that code too. True when the item's state changed.
        /// </summary>
        public static async Task<bool> ChangeStatusItart(ERPContext dc, documento doc, itart it, EstadoDocumento nuevoEstado, string usuario, string observacion, DateTime? fecha, bool sincronizarKit, string estadoFludoc)
        {
            var cambio = await ChangeStatusItart(dc, doc, it, nuevoEstado, usuario, observacion, fecha, sincronizarKit, false);
            var d = doc ?? it.documento;
            if (!string.IsNullOrEmpty(estadoFludoc) && d != null) d.estadofludoc = estadoFludoc;
            return cambio;
        }

        /// <summary>State of the programmed-billing flow of an item (estadofactuprog).</summary>
        public static void ChangeStatusFactuPrograItart(ERPContext dc, documento doc, itart it, EstadoDocumento nuevoEstado, string usuario, string observacEstado = null, DateTime? fechaAlteracion = null)
        {
            EntityMapper.Set(it, "estadofactuprog", (int)nuevoEstado);
            EntityMapper.Set(it, "fechaestado", fechaAlteracion ?? DateTime.Now);
            if (!string.IsNullOrEmpty(observacEstado)) it.detalle = observacEstado;
        }

        /// <summary>State of the programmed-billing flow of a document (estadofactuprog) with a history row.</summary>
        public static flujodoc ChangeStatusFactuPrograDocument(ERPContext dc, documento doc, EstadoDocumento nuevoEstado, string usuario, string observacEstado = null, DateTime? fechaAlteracion = null)
        {
            var cuando = fechaAlteracion ?? DateTime.Now;
            EntityMapper.Set(doc, "estadofactuprog", (int)nuevoEstado);
            var flujo = new flujodoc { documentID = doc.id, fechahora = cuando, observac = Observacion(usuario, observacEstado) };
            EntityMapper.Set(flujo, "estado", (int)nuevoEstado);
            doc.flujodocs ??= new List<flujodoc>();
            doc.flujodocs.Add(flujo);
            if (dc != null && doc.id > 0) dc.Set<flujodoc>().Add(flujo);
            return flujo;
        }

        /// <summary>The components of each kit item take the state of their kit (parent item).</summary>
        public static Task SincronizarEstadoItartsKit(ERPContext dc, documento doc, DateTime fecha, string usuario)
        {
            var items = doc?.itarts?.ToList() ?? new List<itart>();
            foreach (var padre in items)
            {
                var orden = padre.orden.ToString(CultureInfo.InvariantCulture);
                foreach (var hijo in items.Where(h => Convert.ToString(EntityMapper.Get(h, "ordenpadre"), CultureInfo.InvariantCulture) == orden))
                {
                    if (EstadoDe(hijo) != EstadoDe(padre))
                    {
                        EntityMapper.Set(hijo, "estado", EstadoDe(padre));
                        EntityMapper.Set(hijo, "fechaestado", fecha);
                    }
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// State the order takes in the approval flow: the least advanced state among its items
        /// (cancelled items and items without state aside); the document's own state when none.
        /// </summary>
        public static EstadoDocumento GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(documento doc, List<itart> itarts)
        {
            var estados = (itarts ?? doc?.itarts?.ToList() ?? new List<itart>())
                .Select(i => EstadoDe(i))
                .Where(e => e != (int)EstadoDocumento.Ninguno && e != (int)EstadoDocumento.Anulado && e != (int)EstadoDocumento.Cancelled)
                .ToList();
            return estados.Any() ? (EstadoDocumento)estados.Min() : (EstadoDocumento)EstadoDe(doc);
        }

        /// <summary>State before the current one, from the document's history (Ninguno without history).</summary>
        public static EstadoDocumento GetPreviousStateDocument(ERPContext dc, documento doc)
        {
            var historia = (dc != null && doc.id > 0
                    ? dc.Set<flujodoc>().AsNoTracking().Where(f => f.documentID == doc.id).ToList()
                    : doc.flujodocs?.ToList() ?? new List<flujodoc>())
                .OrderByDescending(f => f.fechahora).ThenByDescending(f => f.id).ToList();
            return historia.Count > 1 ? (EstadoDocumento)EstadoDe(historia[1]) : EstadoDocumento.Ninguno;
        }

        /// <summary>
        /// State of the enumeration that stands for a state code of the old document flow
        /// (estadofludoc): the state of that code, its name, or its number. Ninguno when the code is unknown.
        /// </summary>
        public static EstadoDocumento GetEquivalentStateForTheOldState(string estadoFludoc)
        {
            if (string.IsNullOrWhiteSpace(estadoFludoc)) return EstadoDocumento.Ninguno;
            var code = estadoFludoc.Trim();
            var par = CodigosFludoc.FirstOrDefault(p => p.Value == code);
            if (par.Value != null) return par.Key;
            if (Enum.TryParse<EstadoDocumento>(code, true, out var e) && (Enum.IsDefined(typeof(EstadoDocumento), e))) return e;
            return EstadoDocumento.Ninguno;
        }

        /// <summary>States that have a code of their own in the old document flow (<see cref="EstadosFludoc"/>).</summary>
        private static readonly Dictionary<EstadoDocumento, string> CodigosFludoc = new()
        {
            [EstadoDocumento.SeparacionConfirmada] = EstadosFludoc.SeparacionConfirmada.Codigo,
            [EstadoDocumento.DocBodegaDual] = EstadosFludoc.DocBodegaDual.Codigo,
            [EstadoDocumento.En_Legalizacion] = EstadosFludoc.LegalizacionEnCurso.Codigo,
            [EstadoDocumento.Legalizado] = EstadosFludoc.LegalizacionFinalizada.Codigo,
            [EstadoDocumento.Entregado] = EstadosFludoc.Entregado.Codigo,
            [EstadoDocumento.ReciboInvalidado] = EstadosFludoc.ReciboInvalidado.Codigo,
            [EstadoDocumento.Rutado] = EstadosFludoc.EnRutado.Codigo,
        };

        /// <summary>Code of the old document flow (estadofludoc) for a state: its own code, else its number as text.</summary>
        public static string GetEquivalentStateForEstadofludoc(EstadoDocumento estado)
            => CodigosFludoc.TryGetValue(estado, out var codigo) ? codigo : ((int)estado).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The state changes of <see cref="WorkFlowHelper"/> on one unit of work.</summary>
    public class WorkFlowHelperV2
    {
        private readonly IUnitOfWork uow;

        public WorkFlowHelperV2(IUnitOfWork uow)
        {
            this.uow = uow ?? throw new ArgumentNullException(nameof(uow));
        }

        private ERPContext DC => (uow as ERP.DAL.Repositories.UnitOfWorkEF)?.DC;

        public flujodoc ChangeStatusDocument(documento doc, EstadoDocumento nuevoEstado, string usuario, string observacion = null, DateTime? fecha = null)
            => WorkFlowHelper.ChangeStatusDocument(DC, doc, nuevoEstado, usuario, observacion, fecha);

        public Task ChangeStatusItart(documento doc, itart it, EstadoDocumento nuevoEstado, string usuario, string observacion = null, DateTime? fecha = null, bool sincronizarKit = false)
            => WorkFlowHelper.ChangeStatusItart(DC, doc, it, nuevoEstado, usuario, observacion, fecha, sincronizarKit);

        public EstadoDocumento GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(documento doc, List<itart> itarts)
            => WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(doc, itarts);
    }
}

namespace ERP.Core.DocumentProcessor
{
    using ERP.Core.DatosExtra;

    /// <summary>Business processes (queued tasks, table proceso) built from their configuration.</summary>
    public static class DocumentProcessUtil
    {
        /// <summary>A new queued process (state 0, pending) whose parameters are the configuration as JSON.</summary>
        public static proceso CreateProcessBussines(DatosExtra configuracion, string usuarioCreador)
        {
            if (configuracion == null) throw new ArgumentNullException(nameof(configuracion));
            var p = new proceso
            {
                fechahora = DateTime.Now,
                parametros = DatosExtraHelper.GetJson(configuracion),
            };
            EntityMapper.Set(p, "estado", (int)EstadoProcesoSistema.INICIAL);
            EntityMapper.Set(p, "usuario", usuarioCreador);
            EntityMapper.Set(p, "tipo", configuracion.TipoId);
            return p;
        }
    }
}
