/*
 * Exports pending orders and cash receipts from the database into daily text files for an external
 * ERP, then marks the exported documents as sent. Each export method builds the day's file name
 * from PathFile, reads any records already in that file so that documents written earlier the same
 * day are skipped, maps the remaining documents to flat records, and appends them through a
 * FileHelpers engine. It then reloads those documents through the tracked context to change their
 * state and save. Both methods share the unit of work and PathFile given to the constructor. On an
 * exception, a method sets AnyErrorOrValidationFailed, accepts pending tracker changes and writes
 * an HTML-formatted message to Trace.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using FileHelpers;
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Diagnostics;
using System.Linq;
using Fennetix.Common.Core;
using System.IO;
using ERP.Constants;

namespace ERP.Integration.Cafe
{
    public class CafeIntegrationDocumentModel : IntegrationModelBase
    {

        /// <summary>
        /// Set to true by either export method when it catches an exception; neither method resets
        /// it, so it stays true for the rest of the instance's life.
        /// </summary>
        public bool AnyErrorOrValidationFailed { get; set; }
        /// <summary>
        /// Prefix of every output file name, joined directly to the file name with no separator
        /// added, so it must end with a directory separator to name a folder.
        /// </summary>
        private String PathFile = string.Empty;

        public CafeIntegrationDocumentModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, String PathFile)
            : base(uow, delegateCreateUoWEFDC)
        {
            // Null and empty paths are both rejected, because every file name is built by
            // concatenating onto this value.
            if (String.IsNullOrEmpty(PathFile))
            {
                throw new ArgumentNullException("PathFile", "No se especificó el parámetro");
            }

            this.PathFile = PathFile;
        }

        public void EnviarPedidosFormato1()
        {

            var vRuta = PathFile;
            // Date parts are padded to two digits, so month 3 becomes "03" and the name reads
            // PEDIDOS_ followed by yyyyMMdd; runs on the same day share one file.
            var fileName = vRuta + "PEDIDOS_" + DateTime.Now.Year.ToString().Trim() + DateTime.Now.Month.ToString().Trim().PadLeft(2, '0') + DateTime.Now.Day.ToString().Trim().PadLeft(2, '0') + ".txt";

            // The same engine reads the existing file and later formats the new lines, so both use
            // the pedido2 record layout.
            var engine = new FileHelperEngine<pedido2>();
            //Abrir archivo y leer pedidos guardados previamente
            List<pedido2> PedidoList = null;

            var f = new FileInfo(fileName);
            // PedidoList stays null when there is no file yet for today, which selects the query
            // that applies no exclusion.
            if (f.Exists)
            {
                PedidoList = engine.ReadFileAsList(fileName);
            }

            List<documento> Pedidos = null;

            if (PedidoList == null)
            {
                // Pending orders are those not reviewed (revisado null or false), in the
                // received-on-server state, whose document type belongs to the order class; lines
                // with their articles, payment items and seller are loaded because the mapping
                // below reads them.
                Pedidos = UOW.DocumentoRepo.GetQuery()
                .Include(t => t.itfpagos)
                .Include(t => t.itarts).ThenInclude(it2 => it2.articulo)
                .Include(t => t.vendedor)
                .Where(d => (d.revisado == null || d.revisado == false) && d.estadofludoc == ERP.Constants.EstadosFludoc.RecibidoEnServidor.Codigo && d.tipodoc.clasedoc == ERP.Constants.ClasesComprobante.Pedido.Codigo).AsNoTracking()
                .ToList();
            }
            else
            {
                // Same filter, plus an exclusion of every order whose tipo + numero string equals
                // Tipo + Numero on a line already in today's file, so a second run on the same day
                // appends only orders not yet written.
                Pedidos = UOW.DocumentoRepo.GetQuery()
                .Include(t => t.itfpagos)
                .Include(t => t.itarts).ThenInclude(it2 => it2.articulo)
                .Include(t => t.vendedor)
                .Where(d => (!PedidoList.Select(ped => ped.Tipo + ped.Numero).Contains(d.tipo + d.numero) && (d.revisado == null || d.revisado == false)) && d.estadofludoc == ERP.Constants.EstadosFludoc.RecibidoEnServidor.Codigo && d.tipodoc.clasedoc == ERP.Constants.ClasesComprobante.Pedido.Codigo).AsNoTracking()
                .ToList();

            }

            // Nothing is written and no state changes when no order is pending.
            if (Pedidos == null || Pedidos.Count == 0)
            {
                return;
            }
            List<pedido2> ListaPedido = new List<pedido2>();
            pedido2 vPedido = null;
            string vNumeroPedido = null;

            try
            {

                foreach (documento doc in Pedidos)
                {

                    // One output record is built per order line, so an order with three article
                    // lines yields three records that repeat the header fields.
                    foreach (itart it in doc.itarts)
                    {


                        pedido2 vLinePedido = new pedido2();
                        // Keeps the record being built, so the catch block can name the order that
                        // was in progress.
                        vPedido = vLinePedido;

                        //Procesar pedido

                        decimal vVrPrecio = it.vrprecio;
                        decimal vVrDescuentoExtr = vVrPrecio * (it.pdtoe != null && it.pdtoe != 0 ? it.pdtoe.GetValueOrDefault() / 100 : 0);
                        Decimal vVrDescuento = (it.vrprecio - vVrDescuentoExtr) * (it.pdto != 0 ? it.pdto / 100 : 0);


                        vLinePedido.Tipo = doc.tipo;
                        vLinePedido.Numero = doc.numero;
                        // The seller must have been loaded and not be null, or this throws and the
                        // whole run goes to the catch block.
                        vLinePedido.Tercero2 = doc.vendedor.repvendID;
                        vLinePedido.Ano = doc.fecha.Date.Year;
                        vLinePedido.Mes = doc.fecha.Date.Month;
                        vLinePedido.Dia = doc.fecha.Date.Day;
                        if (doc.anulado) { vLinePedido.Anulado = "T"; } else { vLinePedido.Anulado = "F"; }

                        // The term comes from the first payment item; an order without payment
                        // items gets a default term of 30.
                        if (doc.itfpagos != null && doc.itfpagos.Count() > 0)
                        {
                            vLinePedido.Plazo = doc.itfpagos.FirstOrDefault().plazo;
                        }
                        else
                        {
                            vLinePedido.Plazo = 30;
                        }

                        // With no delivery date, the year, month and day fields are all 0.
                        vLinePedido.AnoE = Convert.ToInt32((doc.fechaentrega == null) ? 0 : doc.fechaentrega.GetValueOrDefault().Date.Year);
                        vLinePedido.MesE = Convert.ToInt32((doc.fechaentrega == null) ? 0 : doc.fechaentrega.GetValueOrDefault().Date.Month);
                        vLinePedido.DiaE = Convert.ToInt32((doc.fechaentrega == null) ? 0 : doc.fechaentrega.GetValueOrDefault().Date.Day);

                        if (!string.IsNullOrEmpty(doc.observac))
                        {
                            // Commas and accented vowels are replaced before the text goes into
                            // the file, and the result is passed through Left(4000).
                            vLinePedido.Detalle = doc.observac.Trim().Replace(",", "").Replace("¥", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U").Replace("ñ", "n").Replace("Ñ", "N").Left(4000);
                        }


                        vLinePedido.Tercero1 = doc.terceroID1;
                        vLinePedido.Fill = "";
                        vLinePedido.Referencia = it.articulo.codigo;
                        // cantidad must have a value; Math.Round with no mode rounds half to even,
                        // so 2.5 becomes 2 and 3.5 becomes 4.
                        vLinePedido.Cantidad = Math.Round(it.cantidad.Value, 0);
                        vLinePedido.VrSubtot = it.vrtotal;
                        vLinePedido.VrIva = it.vriva;
                        vLinePedido.pIva = Math.Round(it.piva, 2);
                        vLinePedido.OmitirCreacionPorError = "";


                        ListaPedido.Add(vLinePedido);


                    }

                }

                // All records are formatted in memory before the file is touched, so a failure
                // while mapping leaves the file unchanged.
                string res = engine.WriteString(ListaPedido);

                var f1 = new FileInfo(fileName);
                // The folder and an empty file are created on the first run of the day, and the
                // creation handle is closed before the file is opened for appending.
                if (f1.Exists == false)
                {
                    DirectoryInfo di = new DirectoryInfo(PathFile);
                    if (!di.Exists) { di.Create(); }
                    var fs = f1.Create();
                    fs.Close(); fs.Dispose();
                }

                //aqui genere el archivo


                StreamWriter swSave;

                // Appending keeps the lines written by earlier runs that day, which the exclusion
                // query depends on.
                swSave = f1.AppendText();

                if (swSave == null)
                {
                    return;
                }

                swSave.Write(res);
                swSave.Close(); swSave.Dispose();

                swSave = null;

                // The orders were read with AsNoTracking, so they are loaded again through the
                // tracked context by id; only then does SaveChanges persist the sent state,
                // reviewed flag and reset flags.
                foreach (var docto in UOW.DC.documento.Where(doc => (Pedidos.Select(ped => ped.id).Contains(doc.id))).ToList())
                {
                    docto.estadofludoc = EstadosFludoc.EnviadoAERPExterno.Codigo;
                    docto.revisado = true;
                    docto.anulado = false;
                    docto.sincronizado = false;
                }

                // The file is written before this save, so if the save fails the lines are already
                // in today's file and later runs that day skip those orders.
                UOW.DC.SaveChanges();
            }
            catch (Exception doException)
            {

                AnyErrorOrValidationFailed = true;
                if (vPedido != null)
                {
                    vPedido.OmitirCreacionPorError = "";
                }


                Exception doExceptionLocal = doException;
                string ErrorlineNo = doException.Message;
                while (doExceptionLocal.InnerException != null)
                {
                    doExceptionLocal = doExceptionLocal.InnerException;
                    ErrorlineNo += " " + doExceptionLocal.Message;
                }

                // Marks tracked entities as unchanged, so changes made before the failure are not
                // written by a later SaveChanges on the same context.
                UOW.DC.ChangeTracker.AcceptAllChanges();
                {
                    string ErrorDesc = "Error enviando pedidos al ERP Externo, pedido: " + vPedido?.Numero + "-------------->>> " + vNumeroPedido + ".";
                    Trace.WriteLine(FormatTextInHtml(ErrorDesc ?? "", true));
                }
            }

        }
        public void EnviarRecaudos()
        {

            var vRuta = PathFile;
            // Same yyyyMMdd naming as the order file, with the prefix RECAUDOS_.
            var fileName = vRuta + "RECAUDOS_" + DateTime.Now.Date.Year.ToString().Trim() + DateTime.Now.Date.Month.ToString().Trim().PadLeft(2, '0') + DateTime.Now.Date.Day.ToString().Trim().PadLeft(2, '0') + ".txt";

            var engine = new FileHelperEngine<recaudo>();
            //Abrir archivo y leer recaudos guardados previamente
            List<recaudo> RecaudoList = null;

            var f = new FileInfo(fileName);

            if (f.Exists)
            {
                RecaudoList = engine.ReadFileAsList(fileName);
            }

            // Each cash receipt is joined to its accounting lines and flattened in the database,
            // then grouped in memory so that each receipt carries the collection of its lines
            // (related document, account, debit, credit, detail).
            var RecibosDeCaja = (from recibo in UOW.DocumentoRepo.GetQuery().AsNoTracking()
                                 join itc in UOW.ItContabRepo.GetQuery().AsNoTracking() on recibo.id equals itc.documentID
                                 where (recibo.revisado == null || recibo.revisado == false) && recibo.estadofludoc == EstadosFludoc.RecibidoEnServidor.Codigo && recibo.tipodoc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo
                                 select new { itc.documentID, recibo.tipo, recibo.numero, recibo.fecha, recibo.vrtotal, cobradorRepVendID = recibo.cobrador.repvendID, clienteID = recibo.terceroID1, itcontabDocRelaID = itc.docrelaID, documentoRelaTipo = itc.documentorela.tipo, documentoRelaNumero = itc.documentorela.numero, itc.cuentaID, itc.debito, itc.credito, itcontabDetalle = itc.detalle }).ToList()
                                .GroupBy(it => new
                                {
                                    it.documentID,
                                    it.clienteID,
                                    it.tipo,
                                    it.numero,
                                    it.fecha,
                                    it.vrtotal,
                                    it.cobradorRepVendID
                                },
                                        it => new
                                        {
                                            it.documentoRelaTipo,
                                            it.documentoRelaNumero,
                                            it.itcontabDocRelaID,
                                            it.cuentaID,
                                            it.debito,
                                            it.credito,
                                            it.itcontabDetalle
                                        },
                                        (k, g) => new
                                        {
                                            documentID = k.documentID,
                                            clienteID = k.clienteID,
                                            tipo = k.tipo,
                                            numero = k.numero,
                                            fecha = k.fecha,
                                            vrtotal = k.vrtotal,
                                            cobradorRepVendID = k.cobradorRepVendID,
                                            facturas = g
                                        });



            if (RecaudoList != null && RecaudoList.Count() > 0)
            {
                // A receipt is skipped when its document code matches the MCDOCUM of a line already
                // in today's file.
                RecibosDeCaja = RecibosDeCaja.Where(r => !(from recaudo ped in RecaudoList select ped.MCDOCUM).Contains("RC" + r.cobradorRepVendID + r.numero.Substring(r.numero.Length - 8)));
            }


            if (RecibosDeCaja == null || RecibosDeCaja.Count() == 0)//si no hay recibos quiere decir que todos estan enviados. entonces salimos del procedimiento.
            {
                return;
            }
            var CntFact = RecibosDeCaja.Count();
            List<recaudo> Lista = new List<recaudo>();
            recaudo vRecaudo = null;

            // Account lists per account type; a line's cuentaID is tested against each list, so an
            // account present in several lists adds to each of those totals.
            var vCtasCaja = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.Caja.ToString());
            var vCtasRetenIVA = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.RetenIVA.ToString());
            var vCtasRetenIca = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.RetenIca.ToString());
            var vCtasRetenDtes = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.RetenDtes.ToString());
            var vCtasAnticipos = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.Anticipo.ToString());
            var vCtasOtrosIng = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.OtrosIng.ToString());
            var vCtasDescuentos = UOW.CuentaRepo.GetCtasPorTipoJoin(TipoCuentaEnum.Descuentos.ToString());


            try
            {
                // The grouped sequence is recomputed in memory on every enumeration, and the same
                // receipts are enumerated again when they are marked as sent.
                foreach (var recibo in RecibosDeCaja.ToList())//ToList por el error Nested query
                {

                    recaudo vRecau = new recaudo();
                    vRecaudo = vRecau;




                    vRecau.MCVENDED = recibo.cobradorRepVendID;
                    // Receipt date as yyyyMMdd, with month and day padded to two digits.
                    vRecau.MCFECHA = recibo.fecha.Date.Year.ToString().Trim() + recibo.fecha.Date.Month.ToString().Trim().PadLeft(2, '0') + recibo.fecha.Date.Day.ToString().Trim().PadLeft(2, '0');
                    vRecau.MCLIENTE = recibo.clienteID;

                    // Keeps the last 8 characters of numero, so numero needs at least 8
                    // characters; this must match the key used by the same-day filter above or
                    // receipts would be written twice.
                    vRecau.MCDOCUM = "RC" + recibo.cobradorRepVendID + recibo.numero.Substring(recibo.numero.Length - 8);
                    //*******************DESGLOSE DEL VALOR DEL RECAUDO********************* 

                    decimal vVrPagado = 0;

                    decimal vVrDesc = 0;

                    decimal vVrRetenIVA = 0;

                    decimal vVrRetenIca = 0;

                    decimal vVrRetenDtes = 0;

                    decimal vVrOtrosIng = 0;

                    decimal vVrAnticipos = 0;
                    string vDetalle = string.Empty;

                    foreach (var itc in recibo.facturas)
                    {

                        if (itc.itcontabDocRelaID != null)
                        {
                            // Overwritten on every line, so the record keeps the related document
                            // of the receipt's last line, or empty if that line has none; the
                            // related number needs at least 10 characters.
                            vRecau.MCDOCAFE = itc.documentoRelaTipo + itc.documentoRelaNumero.Substring(itc.documentoRelaNumero.Length - 10);
                        }
                        else
                        {
                            vRecau.MCDOCAFE = "";
                        }


                        if (vCtasCaja != null && vCtasCaja.Contains(itc.cuentaID))
                        {
                            // Cash accounts add credit minus debit, while every other category
                            // adds debit minus credit.
                            vVrPagado = vVrPagado + itc.credito - itc.debito;
                        }

                        if (vCtasDescuentos != null && vCtasDescuentos.Contains(itc.cuentaID))
                        {
                            vVrDesc = vVrDesc + itc.debito - itc.credito;
                        }

                        if (vCtasRetenIVA != null && vCtasRetenIVA.Contains(itc.cuentaID))
                        {
                            vVrRetenIVA = vVrRetenIVA + itc.debito - itc.credito;
                        }

                        if (vCtasRetenIca != null && vCtasRetenIca.Contains(itc.cuentaID))
                        {
                            vVrRetenIca = vVrRetenIca + itc.debito - itc.credito;
                        }

                        if (vCtasRetenDtes != null && vCtasRetenDtes.Contains(itc.cuentaID))
                        {
                            vVrRetenDtes = vVrRetenDtes + itc.debito - itc.credito;
                        }

                        if (vCtasOtrosIng != null && vCtasOtrosIng.Contains(itc.cuentaID))
                        {
                            vVrOtrosIng = vVrOtrosIng + itc.debito - itc.credito;
                        }

                        if (vCtasAnticipos != null && vCtasAnticipos.Contains(itc.cuentaID))
                        {
                            vVrAnticipos = vVrAnticipos + itc.debito - itc.credito;
                        }

                        // Only the first non-empty detail among the lines is kept; that detail
                        // must not be null, since Trim is called on it.
                        if ((vDetalle == null || string.IsNullOrEmpty(vDetalle)))
                        {
                            vDetalle = itc.itcontabDetalle.Trim().Replace(",", " ").Replace("¥", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U").Replace("ñ", "n").Replace("Ñ", "N").Replace("#", "NO ").Replace("$", "");

                        }

                    }

                    vRecau.MCABONO = vVrPagado;
                    vRecau.MCVLRDES = vVrDesc;
                    vRecau.MCRETEN1 = vVrRetenIVA;
                    vRecau.MCRETEN2 = vVrRetenIca;
                    vRecau.MCRETEN3 = vVrRetenDtes;
                    vRecau.MCRETEN4 = vVrOtrosIng;
                    // Net paid is the cash amount minus discounts, the three withholdings and
                    // other income, rounded to whole units; advances are reported separately and
                    // not subtracted. For example, cash credit 100000, discount debit 5000 and IVA
                    // withholding debit 1500 give 93500.
                    vRecau.MCVRPAGADO = Math.Round(vVrPagado - vVrDesc - vVrRetenIVA - vVrRetenIca - vVrRetenDtes - vVrOtrosIng, 0);
                    // The detail is passed through Left(20).
                    vRecau.MCOBS = vDetalle.Left(20);

                    vRecau.MCVRANTI = vVrAnticipos;

                    vRecau.OmitirCreacionPorError = "";

                    Lista.Add(vRecau);




                }

                // Records are formatted before the file is touched, as in the order export.
                string res = engine.WriteString(Lista);


                var f1 = new FileInfo(fileName);
                if (f1.Exists == false)
                {
                    DirectoryInfo di = new DirectoryInfo(PathFile);
                    if (!di.Exists) { di.Create(); }
                    var fs = f1.Create();
                    fs.Close(); fs.Dispose();
                }

                //aqui genero el archivo
                StreamWriter swSave;
                swSave = f1.AppendText();
                if (swSave == null)
                {
                    return;
                }

                swSave.Write(res);
                swSave.Close(); swSave.Dispose();

                swSave = null;

                // Only the receipts written in this run are loaded through the tracked context and
                // marked, because receipts already in today's file were removed from RecibosDeCaja
                // by the filter above.
                foreach (var docto in UOW.DC.documento.Where(doc => RecibosDeCaja.Select(rc => rc.documentID).Contains(doc.id)).ToList())
                {
                    docto.estadofludoc = EstadosFludoc.EnviadoAERPExterno.Codigo;
                    docto.revisado = true;
                    docto.anulado = false;
                    docto.sincronizado = false;

                }


                UOW.DC.SaveChanges();
            }
            catch (Exception doException)
            {
                AnyErrorOrValidationFailed = true;
                if (vRecaudo != null)
                {
                    vRecaudo.OmitirCreacionPorError = "";
                }

                // Builds a single string from the messages of the exception and all its inner
                // exceptions, joined by spaces, which goes into the trace message.
                Exception doExceptionLocal = doException;
                string ErrorlineNo = doException.Message;
                while (doExceptionLocal.InnerException != null)
                {
                    doExceptionLocal = doExceptionLocal.InnerException;
                    ErrorlineNo += " " + doExceptionLocal.Message;
                }

                UOW.DC.ChangeTracker.AcceptAllChanges();
                {
                    // Reads MCDOCUM from the last receipt record built in the loop.
                    string ErrorDesc = "Error enviando recaudos al ERP Externo, documento: " + vRecaudo.MCDOCUM + "-------------->>> " + ErrorlineNo + ".";
                    Trace.WriteLine(FormatTextInHtml(ErrorDesc ?? "", true));
                }
            }
        }

        /// <summary>
        /// Error text is wrapped in a span with the validation-error class; other text only gets a
        /// trailing line break.
        /// </summary>
        private String FormatTextInHtml(String text, Boolean isErrorOrValidationError = false)
        {
            String strSalida = String.Empty;

            if (isErrorOrValidationError)
            {
                strSalida = "<span class=\"txtvalidationerror\">" + text + "</span><br>";
            }
            else
            {
                strSalida = text + "<br>";
            }

            return strSalida;
        }
    }
}
