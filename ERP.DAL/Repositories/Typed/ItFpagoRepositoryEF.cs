using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ItFpagoRepositoryEF : RepositoryEF<itfpago>
    {
        public ItFpagoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Discount (or withholding) taken on a related document in a cash receipt: the receipt's accounting lines on that document
        /// (docrelaID) whose account is one of the comma-separated codigoDescuento, debit less credit.
        /// </summary>
        public decimal? GetItfpagoDescuento(int documentID, int docrelaID, string codigoDescuento)
        {
            var cuentas = (codigoDescuento ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            return DC.itcontab.AsNoTracking().Where(l => l.documentID == documentID && l.docrelaID == docrelaID && cuentas.Contains(l.cuentaID))
                .Select(l => new { l.debito, l.credito }).ToList().Sum(l => l.debito - l.credito);
        }

        /// <summary>
        /// The detail of a cash receipt for the Vision file: one row per document it pays (docrelaID: its accounting lines with a docrelaID),
        /// with the third party and detail of its first line, the paid document's type, number and due date (fechavence) and
        /// the lines' credit less debit (vrfpago), in line order.
        /// </summary>
        public List<VisionReciboCajaResult> GetItfpagoDetalleParaVision(long documentID)
        {
            var lineas = (from l in DC.itcontab.AsNoTracking()
                          where l.documentID == documentID && l.docrelaID != null
                          join r in DC.documento.AsNoTracking() on l.docrelaID equals (int?)r.id
                          orderby l.orden, l.id
                          select new { l.docrelaID, l.terceroID, l.detalle, l.credito, l.debito, r.tipo, r.numero, r.fechavence }).ToList();
            return lineas.GroupBy(l => l.docrelaID).Select(g => new VisionReciboCajaResult
            {
                docrelaID = g.Key.Value,
                terceroID = g.First().terceroID,
                detalle = g.First().detalle,
                tipodocrela = g.First().tipo,
                numerodocrela = g.First().numero,
                fechaven = g.First().fechavence,
                vrfpago = g.Sum(l => l.credito - l.debito),
            }).ToList();
        }

        /// <summary>
        /// The cash receipts (documents of the class clasedoc, not voided) dated between two dates (each bound when given) for
        /// the Vision file, in date order: id (documentID), type, number, date, class, third party (terceroID1), collector, discount (vrdto) and
        /// the sum of their payments (vrfpago).
        /// </summary>
        public List<VisionReciboCajaResult> GetItfpagoParaVision(string clasedoc, DateTime? fechaDesde, DateTime? fechaHasta)
        {
            var recibos = (from d in DC.documento.AsNoTracking()
                           join t in DC.tipodoc.AsNoTracking() on d.tipo equals t.codigo
                           where t.clasedoc == clasedoc && !d.anulado && (fechaDesde == null || d.fecha >= fechaDesde) && (fechaHasta == null || d.fecha <= fechaHasta)
                           orderby d.fecha, d.id
                           select new { d.id, d.tipo, d.numero, d.fecha, t.clasedoc, d.terceroID1, d.cobradorID, d.vrdto }).ToList();
            var ids = recibos.Select(r => r.id).ToList();
            var pagos = DC.itfpago.AsNoTracking().Where(f => ids.Contains(f.documentID)).Select(f => new { f.documentID, f.vrfpago }).ToList().ToLookup(f => f.documentID, f => f.vrfpago);
            return recibos.Select(r => new VisionReciboCajaResult
            {
                documentID = r.id,
                tipo = r.tipo,
                numero = r.numero,
                fecha = r.fecha,
                clasedoc = r.clasedoc,
                terceroID = r.terceroID1,
                cobradorID = r.cobradorID,
                vrDto = r.vrdto,
                vrfpago = pagos[r.id].Sum(),
            }).ToList();
        }
    }
}
