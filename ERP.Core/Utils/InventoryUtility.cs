using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>
    /// Stock and cost of articles from the inventoried documents. Each item (itart) of a
    /// non-cancelled document of an inventory class moves its units: purchases, receptions, sales
    /// returns, production entries and opening balances add; sales, remissions, purchase returns and
    /// stock exits subtract; warehouse transfers move from the document warehouse to the second
    /// warehouse; inventory notes move by the sign of their quantity.
    /// </summary>
    public static class InventoryUtility
    {
        private static readonly HashSet<string> Entradas = new HashSet<string>
        {
            ClasesComprobante.Compras.Codigo, ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo,
            ClasesComprobante.DevolucionesEnVenta.Codigo, ClasesComprobante.DevolucionEnVentaPOS.Codigo,
            ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo, ClasesComprobante.SaldosIniciales.Codigo,
            ClasesComprobante.NotaDeEntradaProduccion.Codigo, ClasesComprobante.AbastecimientoInterad.Codigo,
        };

        private static readonly HashSet<string> Salidas = new HashSet<string>
        {
            ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.Remision.Codigo,
            ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo, ClasesComprobante.DevolucionEnCompra.Codigo,
            ClasesComprobante.SalidaDeInventarios.Codigo, ClasesComprobante.ExportVentaBienes.Codigo,
            ClasesComprobante.DevolAbastecimientoInterad.Codigo,
        };

        private static readonly HashSet<string> ConSigno = new HashSet<string>
        {
            ClasesComprobante.NotaDeInventarios.Codigo, ClasesComprobante.NotaDeInventariosRecosteable.Codigo,
        };

        /// <summary>Sign of the units of an item of a document of the class in the warehouse (0: no movement there).</summary>
        public static int Signo(string clasedoc, string bodegaDocumento2, string bodegaItem, string bodega)
        {
            if (Entradas.Contains(clasedoc) || ConSigno.Contains(clasedoc)) return bodega == null || bodegaItem == bodega ? 1 : 0;
            if (Salidas.Contains(clasedoc)) return bodega == null || bodegaItem == bodega ? -1 : 0;
            if (clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
            {
                if (bodega == null) return 0;
                if (bodegaItem == bodega) return -1;
                if (bodegaDocumento2 == bodega) return 1;
            }
            return 0;
        }

        private sealed class Mov
        {
            public string clasedoc;
            public string bodega2;
            public string bodega;
            public decimal cantidad;
            public decimal costo;
            public DateTime fecha;
            public int documentID;
        }

        private static List<Mov> Movimientos(ERPContext dc, string articuloID, DateTime fecha, int? documentoExcluirID, bool soloInventariados, bool incluirFecha = true, int? areadatosID = null)
        {
            var hasta = incluirFecha ? fecha.Date.AddDays(1) : fecha.Date;
            var q = from it in dc.Set<itart>()
                    join d in dc.Set<documento>() on it.documentID equals d.id
                    join t in dc.Set<tipodoc>() on d.tipo equals t.codigo
                    where it.articuloID == articuloID && !d.anulado && d.fecha < hasta
                    select new { it.bodegaID, it.cantidad, it.vrcostototal, d.bodega2ID, d.fecha, d.id, d.inventariado, d.areadatosID, t.clasedoc };
            if (documentoExcluirID.HasValue) q = q.Where(x => x.id != documentoExcluirID.Value);
            if (soloInventariados) q = q.Where(x => x.inventariado == true);
            if (areadatosID.HasValue) q = q.Where(x => x.areadatosID == areadatosID.Value);
            return q.AsNoTracking().ToList().Select(x => new Mov
            {
                clasedoc = x.clasedoc,
                bodega2 = x.bodega2ID,
                bodega = x.bodegaID,
                cantidad = x.cantidad.GetValueOrDefault(),
                costo = x.vrcostototal,
                fecha = x.fecha,
                documentID = x.id,
            }).ToList();
        }

        /// <summary>
        /// Units of the article in the warehouse (all warehouses when null) up to the date (no date: today), the
        /// movements of that day included unless incluirFechaFin is false; only documents of the data area when
        /// one is given; without the document documentoExcluirID.
        /// </summary>
        public static decimal GetSaldoCant(ERPContext dc, string art, string bodega = null, DateTime fechaHasta = default, string areadatosID = null, bool incluirFechaFin = true, int? documentoExcluirID = null)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            if (string.IsNullOrEmpty(art)) return 0m;
            int? area = int.TryParse(areadatosID, out var a) ? a : null;
            return Movimientos(dc, art, fechaHasta == default ? DateTime.Today : fechaHasta, documentoExcluirID, false, incluirFechaFin, area)
                .Sum(m => m.cantidad * Signo(m.clasedoc, m.bodega2, m.bodega, string.IsNullOrEmpty(bodega) ? null : bodega));
        }

        /// <summary>
        /// Last purchase cost of the article up to the date: unit cost of the latest purchase item
        /// (cost total / units). CXA: as recorded; Neto and Promedio give the same unit cost of that
        /// purchase. The data area filter applies when given. 0 when there is no purchase.
        /// </summary>
        public static decimal GetUltcostcompra(ERPContext dc, int? areadatosID, TipoCostoCompra tipo, string articuloID, DateTime fecha, decimal factor = 1m)
        {
            var hasta = fecha.Date.AddDays(1);
            var clases = new[] { ClasesComprobante.Compras.Codigo, ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo };
            var q = from it in dc.Set<itart>()
                    join d in dc.Set<documento>() on it.documentID equals d.id
                    join t in dc.Set<tipodoc>() on d.tipo equals t.codigo
                    where it.articuloID == articuloID && !d.anulado && d.fecha < hasta && clases.Contains(t.clasedoc)
                    select new { it.cantidad, it.vrcostototal, it.vrunit, d.fecha, d.id, d.areadatosID };
            if (areadatosID.HasValue) q = q.Where(x => x.areadatosID == areadatosID);
            var ult = q.AsNoTracking().OrderByDescending(x => x.fecha).ThenByDescending(x => x.id).FirstOrDefault();
            if (ult == null) return 0m;
            decimal unit = ult.cantidad.GetValueOrDefault() != 0 && ult.vrcostototal != 0 ? ult.vrcostototal / ult.cantidad.Value : ult.vrunit;
            return Math.Round(unit * (factor == 0 ? 1 : factor), 4);
        }

        /// <summary>
        /// The same with the data area as text; no date: up to today; a presentation with a factor gives the
        /// factor (instead of factorpres).
        /// </summary>
        public static decimal GetUltcostcompra(ERPContext dc, string areadatosID, TipoCostoCompra tipo, string articuloID, DateTime? fecha = null, decimal factorpres = 1m, presentacion presentacion = null)
            => GetUltcostcompra(dc, int.TryParse(areadatosID, out var a) ? a : (int?)null, tipo, articuloID, fecha ?? DateTime.Today,
                presentacion?.factor > 0 ? presentacion.factor.Value : factorpres);

        /// <summary>Cost recorded by hand on the article (articulo.ultcosto).</summary>
        public static decimal GetUltcostcompraManual(ERPContext dc, string articuloID)
        {
            return dc.Set<articulo>().Where(a => a.codigo == articuloID).Select(a => a.ultcosto).FirstOrDefault();
        }

        /// <summary>
        /// Weighted average unit cost of the article up to the date: cost of the units that entered
        /// divided by those units (0 without entries).
        /// </summary>
        public static decimal Getcostpromedio(ERPContext dc, string areadatosID, string articuloID, DateTime fecha, bool soloInventariados = false)
        {
            var movs = Movimientos(dc, articuloID, fecha, null, soloInventariados).Where(m => Signo(m.clasedoc, m.bodega2, m.bodega, null) > 0).ToList();
            decimal unidades = movs.Sum(m => m.cantidad);
            return unidades == 0 ? 0m : Math.Round(movs.Sum(m => m.costo) / unidades, 4);
        }
    }
}
