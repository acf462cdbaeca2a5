using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core.Documents.Clone
{
    /// <summary>A copy of a document: the new header and, apart, the copies of its detail rows.</summary>
    public class ClonedDocumentElement
    {
        public documento DocClonado { get; set; }
        public List<itart> ItartsClonados { get; set; } = new List<itart>();
        public List<itfpago> ItfpagosClonados { get; set; } = new List<itfpago>();
        public List<flujodoc> FlujodocsClonados { get; set; } = new List<flujodoc>();
    }

    /// <summary>The copy of one item (in ItartsClonados) with the header of its document.</summary>
    public class ClonedItartElement : ClonedDocumentElement
    {
    }
}

namespace ERP.Core
{
    using ERP.Core.Documents.Clone;

    /// <summary>
    /// Copies of documents as new (unsaved) entities: the header with its values (no id), and copies
    /// of its items, payments and status history that the caller attaches to the new header. Each
    /// copy keeps the id of its original in originalID.
    /// </summary>
    public static class DocumentCloneHelper
    {
        private static T Copia<T>(T origen, params string[] except) where T : class, new()
        {
            var copia = EntityMapper.CopyTo(origen, new T(), false, new[] { "id" }.Concat(except).ToArray());
            EntityMapper.Set(copia, "originalID", EntityMapper.Get(origen, "id"));
            return copia;
        }

        /// <summary>
        /// Copy of the document. omitirDocsProceso: the copy does not keep the process state
        /// (estadoproceso, inventariado, imputado); mantenerOriginalRef: the copy refers to the original
        /// (docrela1ID); anularInfoProceso: cancelled quantities and states are cleared; omitirObs:
        /// observations left out; omitirPagos: no payment copies; ignorarCantAnulada: items with no
        /// quantity left are not copied; incluirItartHijoEdicionRapida: child items (kits) are copied
        /// too. copiarFlujoDocs: the status history is copied; limpiarLogFechasUsuariosEstadosYFlujo:
        /// audit fields and state cleared; copiarFechas: dates kept (else today); borrarNumeroDoc:
        /// number cleared; includeItarts/includeItfPagos: items and payments included.
        /// </summary>
        public static ClonedDocumentElement GetClonedDocument(documento doc, IUnitOfWork uow,
            bool omitirDocsProceso = false, bool mantenerOriginalRef = false, bool anularInfoProceso = false, bool omitirObs = false,
            bool omitirPagos = false, bool ignorarCantAnulada = false, bool incluirItartHijoEdicionRapida = true, bool copiarFlujoDocs = false,
            bool limpiarLogFechasUsuariosEstadosYFlujo = false, bool copiarFechas = true, bool limpiarFechaCreaPktDetalle = false, bool borrarNumeroDoc = false,
            bool copiarMediosPago = true, bool includeItarts = true, bool includeItfPagos = true, bool includeCtaCartera = true, bool includeItconta = false,
            bool includeItrete = false, bool includeItmili = true, bool includeItserv = true, bool includeRelatedDocCartera = true)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            var clon = Copia(doc);
            clon.tipodoc = doc.tipodoc;
            clon.itarts = new List<itart>();
            clon.itfpagos = new List<itfpago>();
            clon.flujodocs = new List<flujodoc>();
            clon.ittrans = new List<ittran>();
            clon.itcontabs = new List<itcontab>();
            clon.EsNuevoDoc = true;
            if (omitirDocsProceso)
            {
                EntityMapper.Set(clon, "estadoproceso", 0);
                clon.inventariado = false;
                clon.imputado = false;
            }
            if (mantenerOriginalRef) clon.docrela1ID = doc.id;
            if (omitirObs)
            {
                clon.observac = null;
                clon.observac2 = null;
            }
            if (limpiarLogFechasUsuariosEstadosYFlujo)
            {
                clon.logfecreo = null;
                clon.logusucreo = null;
                clon.logfemodi = null;
                clon.logusumodi = null;
                clon.fechaestado = null;
                EntityMapper.Set(clon, "estado", 0);
            }
            if (!copiarFechas)
            {
                clon.fecha = DateTime.Today;
                clon.fecsist = DateTime.Now;
            }
            if (limpiarFechaCreaPktDetalle) clon.logfecreopkt = null;
            if (borrarNumeroDoc) clon.numero = null;

            var result = new ClonedDocumentElement { DocClonado = clon };
            if (includeItarts)
                result.ItartsClonados = GetClonedItarts(doc.itarts ?? Enumerable.Empty<itart>(), anularInfoProceso, ignorarCantAnulada, incluirItartHijoEdicionRapida);
            if (includeItfPagos && !omitirPagos && copiarMediosPago)
                result.ItfpagosClonados = (doc.itfpagos ?? Enumerable.Empty<itfpago>()).OrderBy(f => f.orden).Select(f => Copia(f, "documentID")).ToList();
            if (copiarFlujoDocs && !limpiarLogFechasUsuariosEstadosYFlujo)
                result.FlujodocsClonados = (doc.flujodocs ?? Enumerable.Empty<flujodoc>()).Select(f => Copia(f, "documentID")).ToList();
            return result;
        }

        private static List<itart> GetClonedItarts(IEnumerable<itart> itarts, bool anularInfoProceso, bool ignorarCantAnulada, bool incluirHijos)
        {
            var list = new List<itart>();
            foreach (var it in itarts.OrderBy(i => i.orden))
            {
                if (!incluirHijos && EntityMapper.Get(it, "ordenpadre") != null) continue;
                if (ignorarCantAnulada && it.cantidadpres == 0) continue;
                var c = Copia(it, "documentID");
                c.articulo = it.articulo;
                if (anularInfoProceso)
                {
                    EntityMapper.Set(c, "estadoproceso", 0);
                    c.cantidadoriginal = null;
                }
                list.Add(c);
            }
            return list;
        }

        /// <summary>Copy of the document with only the given items (the parts to convert).</summary>
        public static ClonedDocumentElement GetClonedDocumentByParts(documento doc, IUnitOfWork uow, bool omitirDocsProceso, IEnumerable<itart> itarts)
        {
            var result = GetClonedDocument(doc, uow, omitirDocsProceso: omitirDocsProceso, includeItarts: false);
            result.ItartsClonados = GetClonedItarts(itarts ?? Enumerable.Empty<itart>(), omitirDocsProceso, false, true);
            return result;
        }

        /// <summary>
        /// Copy of one item (in ItartsClonados) with the header of its document. The points paid on the original
        /// line (vringresoredepunto) stay on the copy only with includeScrapedPay (a return of the delivered
        /// item takes back what was paid); otherwise the copy carries none.
        /// </summary>
        public static ClonedItartElement GetClonedItart(itart it, IUnitOfWork uow, bool anularInfoProceso = false, bool includeScrapedPay = false)
        {
            if (it == null) throw new ArgumentNullException(nameof(it));
            var items = GetClonedItarts(new[] { it }, anularInfoProceso, false, true);
            if (!includeScrapedPay) foreach (var c in items) c.vringresoredepunto = null;
            return new ClonedItartElement
            {
                DocClonado = it.documento,
                ItartsClonados = items,
            };
        }
    }
}
