/*
 * Decides which sales orders to pre-select for approval, and writes approval flags straight to
 * dbo.documento. SugerirAprobacionPedidoComer checks each order line's article linea, marca and
 * grupo and its pdto against a FiltroAprobaComercial, and selects the order only when every line
 * passes. SugerirAprobacionPedidoCartera gives all of one client's orders a single verdict, taken
 * from that client's figures and a FiltroAprobaCartera. Both write methods use raw SQL, which
 * bypasses the EF change tracker, and DesAprobarCartera logs through LogTran only when a row
 * actually changed.
 */
using System.Collections.Generic;
using System.Linq;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;

using ERP.DAL.Core;
using ERP.DAL.Repositories;

namespace Pritetra.WelneDor.AprobacionPedidos
{
    public class AprobaPedidoVenta
    {
        public static void SugerirAprobacionPedidoComer(ERPContext OC, PedidoVentaAprobaResult pedapr, IEnumerable<PedidoDetAprob> detsped, FiltroAprobaComercial filtro)
        {
            // Starts true, so an order with no lines stays selected, and one failing line clears
            // it for good.
            bool sel = true;
            foreach (PedidoDetAprob det in detsped)
            {
                string artIDfilt = det.articuloID;

                // First throws when no article has this codigo, so every line's articuloID must
                // exist in articulo.
                var art = OC.articulo.Where(art => art.codigo == artIDfilt).Select(art => new { art.lineaID, art.marcaID, art.grupoID }).First();

                bool selart = true;

                // A null or empty filter value turns that criterion off; a set value must equal
                // the article's value exactly.
                if (!EsNull(filtro.lineaID) && filtro.lineaID !=  art.lineaID)
                {
                    selart = false;
                }

                if (!EsNull(filtro.marcaID) && filtro.marcaID != art.marcaID)
                {
                    selart = false;
                }

                if (!EsNull(filtro.grupoID) && filtro.grupoID != art.grupoID)
                {
                    selart = false;
                }

                // Example: with PdtoMenorOigual 10, a line with pdto 12 fails and one with pdto 10
                // passes; null skips the check.
                if (filtro.PdtoMenorOigual.HasValue)
                {
                    if (det.pdto > filtro.PdtoMenorOigual.Value)//No cumple
                    {
                        selart = false;
                    }
                }

                if (!selart)
                {
                    sel = false;
                }

                det.sel = selart;
            }
            pedapr.sel = sel;
        }


        public static int AutorizaEstrategiaComercial(ERP.DAL.Core.ERPContext OC, int docId, bool autoriza)
        {
            // The {0} and {1} placeholders go to the database as parameters; the result is the
            // number of rows updated, which is 0 for an unknown docId.
            return OC.Database.ExecuteSqlRaw(
                  "Update dbo.documento set autorizaestratecomer = {1} WHERE documento.id = {0} ",
                  docId, autoriza);
        }


        //Cartera
        public static void SugerirAprobacionPedidoCartera(ERPContext OC, AproPedCarte_Result ClienteAproPedCarte, List<PedidoVentaAprobaResult> docs, FiltroAprobaCartera filtro)
        {
            bool sel = true;

            //valida calificacion
            if (!EsNull(filtro.calificacion) && !string.IsNullOrEmpty(ClienteAproPedCarte.califica) && string.CompareOrdinal(ClienteAproPedCarte.califica, filtro.calificacion) >= 0)
            {
                sel = false;
            }

            //valida docvrtotal
            if (filtro.vrtotaldoc != 0)
            {
                if (ClienteAproPedCarte.totalped > filtro.vrtotaldoc)//No cumple
                {
                    sel = false;
                }
            }

            //valida saldocartcli
            if (filtro.saldocartera != 0)
            {
                if (ClienteAproPedCarte.saldo > filtro.saldocartera)//No cumple
                {
                    sel = false;
                }
            }

            //valida saldocartvencidocli
            if (filtro.saldocartvencido != 0)
            {
                if (ClienteAproPedCarte.saldovence > filtro.saldocartvencido)//No cumple
                {
                    sel = false;
                }
            }

            //valida diasmoracli
            if (filtro.diasmorainferiora != 0)
            {
                if (ClienteAproPedCarte.diasmora > filtro.diasmorainferiora)//No cumple
                {
                    sel = false;
                }
            }


            // Every order gets the client-level verdict; no single order's own values are checked.
            foreach (PedidoVentaAprobaResult det in docs)
            {
                det.sel = sel;
            }

            ClienteAproPedCarte.sel = sel;
        }

        public static int DesAprobarCartera(ERP.DAL.Repositories.UnitOfWorkEF UoW, int docId)
        {
            ERP.DAL.Core.ERPContext OC = UoW.DC;

            // The WHERE matches only when apropedcarte is null or 1, so repeating the call on an
            // already unapproved document returns 0 and logs nothing.
            int retorna =  OC.Database.ExecuteSqlRaw(
                  "Update dbo.documento set apropedcarte = 0 where documento.id = {0} AND (documento.apropedcarte IS NULL OR documento.apropedcarte=1 ) ",
                  docId);


            if (retorna > 0)
            { //Registra bitacora
                ERP.Entities.documento doc = OC.documento.Where(d => d.id == docId).SingleOrDefault();
                // Reload copies the column just written by raw SQL into the tracked entity before
                // it is logged.
                OC.Entry(doc).Reload();

                if (doc != null)
                    LogTran.RegistrarAprobaCartera(UoW, doc, false);
            }


            return retorna;
        }

        private static bool EsNull(string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }

    public class FiltroAprobaComercial
    {
        public string lineaID { get; set; }

        public string marcaID { get; set; }

        public string grupoID { get; set; }

        public decimal? PdtoMenorOigual { get; set; }
    }

    public class FiltroAprobaCartera
    {
        public string calificacion { get; set; }

        public decimal vrtotaldoc { get; set; }

        public decimal saldocartera { get; set; }

        public decimal saldocartvencido { get; set; }

        public decimal diasmorainferiora { get; set; }
    }




}
