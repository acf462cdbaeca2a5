/*
 * Turns one stored order or receipt document into a fixed-layout text file for the Vision system
 * in the folder given to the constructor. EnviarPedido makes one pedido record per order item and
 * EnviarRecaudo makes one recaudo record per related document of a receipt; FileHelpers then
 * writes the records out as text. A file is written only when its target name does not already
 * exist. After a successful write, ActualizarEstadoDocumento marks the document as sent. A write
 * failure deletes the partial file and reports the error by email.
 */
using Fennetix.Common.Data.Core;
using ClosedXML.Excel;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using FileHelpers;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using SendGrid.Helpers.Mail;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration.Vision
{
    public class VisionIntegrationDocumentModel : IntegrationModelBase
    {
        /// <summary>
        /// Prefix joined straight onto every generated file name with no separator added, so it
        /// must already end with one to point inside a folder.
        /// </summary>
        string PathFile = string.Empty;

        /// <summary>
        /// Rejects a null or empty folder with ArgumentNullException before storing it; the unit of
        /// work and the factory go to the base class.
        /// </summary>
        public VisionIntegrationDocumentModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, string PathFile) : base(uow, delegateCreateUoWEFDC)
        {
            if (string.IsNullOrEmpty(PathFile))
            {
                throw new ArgumentNullException("PathFile", "No se especificó el parámetro");
            }
            this.PathFile = PathFile;
        }

        public async Task EnviarPedido(int documentoID, List<promocion> promociones)
        {
            // Loads the document with its items, each item's article and the salesperson in one
            // query; all three are read below.
            var documento = await UOW.DocumentoRepo.GetQuery().Include(t => t.itarts).ThenInclude(t2 => t2.articulo).Include(t3 => t3.vendedor).Where(d => d.id == documentoID).FirstOrDefaultAsync();

            // An unknown id returns quietly: no file, no status change, no email.
            if (documento == null)
            {
                return;
            }

            var pedidos = new List<pedido>();
            string msjinner = string.Empty;
            // Each item becomes one output record, and all records share the document's date,
            // number and observations.
            foreach (itart items in documento.itarts)
            {
                var pedido = new pedido();
                // Two discounts are chained. The pdtoe percentage comes off the list price first,
                // then pdto applies to what is left. Example: price 1000, pdtoe 10, pdto 5 gives
                // 100 off, then (1000-100)*0.05 = 45.
                decimal vrDtoProgConProducto = items.vrprecio * ((items.pdtoe ?? 0) / 100);
                decimal vrDto = (items.vrprecio - vrDtoProgConProducto) * (items.pdto != 0 ? (items.pdto / 100) : 0);
                // Order date as yyyyMMdd, built by zero-padding month and day.
                var fecha = documento.fecha.Year.ToString().Trim() + documento.fecha.Month.ToString().Trim().PadLeft(2, '0') + documento.fecha.Day.ToString().Trim().PadLeft(2, '0');
                
                // Commas and accented letters are replaced, and "\r\n" is swapped before "\n".
                // This means a CRLF ends up as a single space.
                var obs=documento.observac.Trim().Replace(", ", " - ").Replace("¥", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U").Replace("ñ", "n").Replace("Ñ", "N").Replace("\r\n", " ").Replace("\n", " "); 

                pedido.IFCLIENTE = documento.terceroID1;
                // Order key is "PED" plus the salesperson code plus the last seven characters of
                // the document number; a number shorter than seven characters makes Substring
                // throw.
                pedido.IFFACT = "PED" + documento.vendedor.repvendID + documento.numero.Substring(documento.numero.Length - 7);
                pedido.IFARTIC = items.articulo.codigo2;
                // Article name with commas and accented letters flattened, the same replacements
                // used for the observations.
                pedido.IFNOMBRE =items.articulo.detalle.Trim().Replace(",", " ").Replace("¥", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U").Replace("ñ", "n").Replace("Ñ", "N");
                // cantidad must have a value here, since .Value throws on null. Continuing the
                // example with quantity 3: unit value 900, gross 2700 and discount value 45*3 =
                // 135.
                pedido.IFCANT = Math.Round(items.cantidad.Value, 0);
                pedido.IFVLRUNI = Math.Round(items.vrprecio - vrDtoProgConProducto, 0);
                pedido.IFVLRBRU = Math.Round((items.vrprecio - vrDtoProgConProducto) * items.cantidad.Value, 0);
                pedido.IFPDTO = Math.Round(items.pdto, 2);
                pedido.IFVRDTO = Math.Round(vrDto * (items.cantidad ?? 1), 0);
                pedido.IFPORIVA = Math.Round(items.piva, 2);
                pedido.IFVLRIVA = Math.Round(items.vriva, 2);
                // Net value is the item total plus its tax, taken unrounded.
                pedido.IFVLRNET = items.vrtotal + items.vriva;
                pedido.IFFECHA = fecha;
                pedido.IFVENDED = documento.vendedor.repvendID;

                String stPromo = "";
                // Builds a list of the names of promotions applied to this item. It matches each
                // promotion whose id, as a string, is found in the item's promosaplicadas.
                if (promociones != null & items.promosaplicadas != null) //validar que las promociones entren
                {
                    var lstPromoAplicadas = promociones.Where(pr => items.promosaplicadas.Contains(pr.id.ToString())).ToList();
                    if (lstPromoAplicadas != null)
                    {
                        foreach (promocion dr in lstPromoAplicadas)
                        {
                            // Each name is put in front of the text already built, with ";"
                            // between names. A then B yields roughly "B ; A" with extra spaces,
                            // which the Trim on the final text only partly removes.
                            stPromo = $"{dr.nombre} {((stPromo.Length > 0) ? ";" : "")} {stPromo} ";
                        }
                    }
                }
                // The promotion list is added after the observations only when at least one
                // promotion matched.
                string promo = string.IsNullOrEmpty(stPromo) ? "" : ". PROMOCIONES APLICADAS:("+stPromo+") ";
                string empObs = obs + promo;
                empObs = !string.IsNullOrEmpty(empObs) ? empObs : "";
                // Any comma still left after the earlier ", " replacement becomes " - " here.
                pedido.IFOBS = empObs.Trim().Replace(",", " - ");
                pedido.IFPDTO2 = items.pdtoe ?? 0;
                pedidos.Add(pedido);
            }

            // Turns every record into text in the layout declared on the pedido type.
            String doc =new FileHelperEngine<pedido>().WriteString(pedidos);

            // Name is PEDIDOS_ plus the creation date as yyyyMMdd plus the same PED key used in
            // IFFACT. This ties one file to one document.
            FileInfo f = new FileInfo(PathFile + "PEDIDOS_" + documento.logfecreo.Value.Date.Year.ToString().Trim() + documento.logfecreo.Value.Date.Month.ToString().Trim().PadLeft(2, '0') + documento.logfecreo.Value.Date.Day.ToString().Trim().PadLeft(2, '0') + "_PED" + documento.vendedor.repvendID + documento.numero.Substring(documento.numero.Length - 7) + ".txt");
            // If the file already exists, nothing is written, marked or reported.
            if(!f.Exists)
            {
                StreamWriter txt = null;
                bool escrito = false;
                try
                {
                    DirectoryInfo di = new DirectoryInfo(PathFile);
                    if(!di.Exists)
                    {
                        di.Create();
                    }
                    // The empty file is created and closed first, and the text is then appended
                    // through a fresh writer.
                    FileStream fs = f.Create();
                    fs.Close();
                    fs.Dispose();

                    txt = f.AppendText();
                    if (txt == null)
                    {
                        return;
                    }

                    txt.Write(doc);
                    txt.Close();
                    txt.Dispose();
                    txt = null;
                    escrito = true;
                    // The document is marked as sent only after the text has been written and
                    // closed. A failed write removes the file and leaves the document pending for
                    // another attempt; a file written whole stays even if marking it fails.
                    await ActualizarEstadoDocumento(documento.id);
                }
                catch (Exception e)
                {
                    // Cleanup: dispose the writer if still open, then delete the file only if the
                    // text was not fully written.
                    try { txt?.Dispose(); } catch (Exception) { }
                    if (!escrito && File.Exists(f.FullName)) File.Delete(f.FullName);
                    // msjinner is set only here, so the email below goes out only after a caught
                    // failure. Errors from the query or the record-building loop happen outside
                    // the try and reach the caller.
                    if (e.InnerException != null)
                        msjinner = e.InnerException.Message + " Pedidos generando plano para Vision";
                    else
                        msjinner = "Error en Pedidos generando plano para Vision";

                    string msjExcepcion = $"Error sincronizando datos de tabla Pedidos generando plano para Vision -------------->>> {msjinner}. Detalle de excepción: {e.ToString()} ";

                }
                if (msjinner != null && !string.IsNullOrEmpty(msjinner.Trim()))
                    await new EmailService(this.UOW).ReportIntegrationError(null, "Integration", msjinner, null);
            }
        }

        public async Task EnviarRecaudo(int documentoID)
        {
            var recibos = new List<recaudo>();
            // Fetches the receipt with its accounting lines and their related documents, its
            // collector and its payment forms. Nothing is done if no row matches.
            List<documento> recibo = UOW.DocumentoRepo.GetQuery().Include(t => t.itcontabs).ThenInclude(t2 => t2.documentorela).Include(t4 => t4.cobrador).Include(t => t.itfpagos).Where(recibo => recibo.id == documentoID).ToList();
            if (recibo==null || recibo.Count == 0) {
                return;
            }

            // Account lists for each account type used to sort the accounting lines. A line whose
            // account belongs to several types is added to each sum below.
            var cCxc = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.CuentaPorCobrar.ToString()));
            var cDtos = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.DescuentosAplicados.ToString()));
            var cRtf = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.ReteFuente.ToString()));
            var cRIca = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.ReteIca.ToString()));
            var cCaja = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.CajasBancos.ToString()));
            var cAnticipo = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.Anticipo.ToString()));
            var cReteIva = (UOW.CuentaRepo.GetCtasPorTipoJoin(ERP.Constants.TipoCuentaEnum.ReteIva.ToString()));

            string msjinner = string.Empty;
            foreach (var r in recibo.ToList())
            {
                // Receipt date as yyyyMMdd; fechaReal stays empty unless fecha1 is set.
                var fecha = r.fecha.Year.ToString().Trim() + r.fecha.Month.ToString().Trim().PadLeft(2, '0') + r.fecha.Day.ToString().Trim().PadLeft(2, '0');
                var fechaReal = "";
                if(r.fecha1 != null)
                {
                    fechaReal = r.fecha1.Value.Date.Year.ToString().Trim() + r.fecha1.Value.Date.Month.ToString().Trim().PadLeft(2, '0') + r.fecha1.Value.Date.Day.ToString().Trim().PadLeft(2, '0');
                }
                string voucher = null;
                // Joins every non-null voucher with "-", for example "A1-B2"; it stays null when
                // no payment form has one.
                foreach (var fp in r.itfpagos)
                {
                    if (fp.voucher != null)
                    {
                        voucher += (voucher == null) ? fp.voucher : "-" + fp.voucher;
                    }
                }

                // Groups accounting lines by related document, so each invoice (and the group with
                // no related document) gets its own output record.
                var facturasItcontab = r.itcontabs.GroupBy(r => r.docrelaID)
                       .Select(facturaItcontab => new { facturaItcontab, facturaItcontab.Key })
                       .Select(a => new { docrelaID = a.Key, facturaItcontab = a.facturaItcontab }).ToList();


                foreach (var d in facturasItcontab)
                {
                    recaudo recibo2 = new recaudo();

                    recibo2.MCVENDED = r.cobrador.repvendID;
                    recibo2.MCFECHA = fecha;

                    recibo2.MCLIENTE = r.terceroID1;
                    // Receipt key is "RC" plus the collector code plus the last eight characters
                    // of the receipt number.
                    recibo2.MCDOCUM = "RC" + r.cobrador.repvendID + r.numero.Substring(r.numero.Length - 8);
                    // The group's first line supplies the related document. Its type plus the last
                    // ten characters of its number identify the invoice; a group without one
                    // leaves the field empty.
                    if(d.facturaItcontab.FirstOrDefault().documentorela != null)
                    {
                        recibo2.MCDOCAFE = d.facturaItcontab.FirstOrDefault().documentorela.tipo + d.facturaItcontab.FirstOrDefault().documentorela.numero.Substring(d.facturaItcontab.FirstOrDefault().documentorela.numero.Length - 10);
                    }
                    else
                    {
                        recibo2.MCDOCAFE = "";
                    }
                    decimal abono = 0;
                    decimal vlrdescuento = 0;
                    decimal retefuente = 0;
                    decimal reteIca = 0;
                    decimal reteIva = 0;
                    decimal caja=0;

                    decimal anticipo=0;

                    string observacion = "";


                    // Receivable lines add credit minus debit to the paid amount. Every other type
                    // adds debit minus credit.
                    foreach (var ir in d.facturaItcontab)
                    {
                        if (cCxc != null && cCxc.Contains(ir.cuentaID))
                        {
                            abono += ir.credito-ir.debito ;
                        }
                        if (cDtos != null && cDtos.Contains(ir.cuentaID))
                        {
                            vlrdescuento += ir.debito - ir.credito;
                        }
                        if (cRtf != null && cRtf.Contains(ir.cuentaID))
                        {
                            retefuente += ir.debito - ir.credito;
                        }
                        if (cReteIva != null && cReteIva.Contains(ir.cuentaID))
                        {
                            reteIva += ir.debito - ir.credito;
                        }
                        if (cRIca != null && cRIca.Contains(ir.cuentaID))
                        {
                            reteIca += ir.debito - ir.credito;
                        }
                        if (cAnticipo != null && cAnticipo.Contains(ir.cuentaID))
                        {
                            anticipo += ir.debito - ir.credito;
                        }
                        if (cCaja != null && cCaja.Contains(ir.cuentaID))
                        {
                            caja += ir.debito - ir.credito;
                        }
                    }

                    if (observacion == null || string.IsNullOrEmpty(observacion))
                    {
                        // Observations come from the first line's detail, with commas, accents and
                        // line breaks flattened, "#" turned into "NO " and "$" removed.
                        var empObs = d.facturaItcontab.FirstOrDefault().detalle.Trim().Replace(",", " ").Replace("¥", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U").Replace("ñ", "n").Replace("Ñ", "N").Replace("#","NO ").Replace("$", "").Replace("\r\n", " ").Replace("\n", " ");
                        // Adds the vouchers, and adds the real payment date only when fecha1 is
                        // set and differs from fecha as a full date-time value.
                        var resto = ". " + ((voucher != null) ? " Voucher:" + voucher.Trim() : "") + ((r == null | r.fecha1 == null | (r != null && r.fecha1 == r.fecha)) ? "" : " Fecha real pago: " + fechaReal);
                        observacion = empObs + resto;
                        observacion = observacion.Trim().Replace(",", " ");
                    }
                    recibo2.MCABONO = abono;
                    // Stored amounts use absolute values. The cash sum goes into MCRETEN4.
                    recibo2.MCVLRDES = Math.Abs(vlrdescuento);
                    recibo2.MCRETEN1 = Math.Abs(retefuente);
                    recibo2.MCRETEN2 = Math.Abs(reteIva);
                    recibo2.MCRETEN3 = Math.Abs(reteIca);
                    recibo2.MCRETEN4 = Math.Abs(caja);
                    // Net paid uses the signed sums and leaves out cash and advance. Example: paid
                    // 1000, discount 20, withholdings 25, 0 and 5 gives 950.
                    recibo2.MCVRPAGADO = Math.Round(abono - (vlrdescuento + retefuente + reteIva + reteIca), 0);
                    recibo2.MCOBS = observacion;
                    // Falls back to the receipt date when there is no real payment date.
                    recibo2.MFECHAREAL = (fechaReal != null && !string.IsNullOrEmpty(fechaReal))?fechaReal:fecha;
                    recibo2.MCVRANTI = Math.Abs(anticipo);
                    recibos.Add(recibo2);
                }
            }
            String doc = new FileHelperEngine<recaudo>().WriteString(recibos);
            // Both names are built from the first fetched receipt: creation date as yyyyMMdd plus
            // the RC key. Only the first name is written to.
            string rutaArchivo = PathFile+ "RECAUDOS_" + recibo.FirstOrDefault().logfecreo.Value.Date.Year.ToString().Trim() + recibo.FirstOrDefault().logfecreo.Value.Date.Month.ToString().Trim().PadLeft(2, '0') + recibo.FirstOrDefault().logfecreo.Value.Date.Day.ToString().Trim().PadLeft(2, '0') + "_RC" + recibo.FirstOrDefault().cobrador.repvendID + recibo.FirstOrDefault().numero.Substring(recibo.FirstOrDefault().numero.Length - 8) + ".txt";
            string rutaArchivoExcel = PathFile+ "XRECAUDOS_" + recibo.FirstOrDefault().logfecreo.Value.Date.Year.ToString().Trim() + recibo.FirstOrDefault().logfecreo.Value.Date.Month.ToString().Trim().PadLeft(2, '0') + recibo.FirstOrDefault().logfecreo.Value.Date.Day.ToString().Trim().PadLeft(2, '0') + "_RC" + recibo.FirstOrDefault().cobrador.repvendID + recibo.FirstOrDefault().numero.Substring(recibo.FirstOrDefault().numero.Length - 8) + ".txt";
            FileInfo f = new FileInfo(rutaArchivo);
            FileInfo fExcel = new FileInfo(rutaArchivoExcel);
            // Writes only when neither the plain name nor the XRECAUDOS_ name exists yet, so
            // either file blocks a rewrite.
            if (!f.Exists & !fExcel.Exists)
            {
                StreamWriter txt = null;
                bool escrito = false;
                try
                {
                    DirectoryInfo di = new DirectoryInfo(PathFile);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    FileStream fs = f.Create();
                    fs.Close();
                    fs.Dispose();

                    txt = f.AppendText();
                    if (txt == null)
                    {
                        return;
                    }

                    txt.Write(doc);
                    txt.Close();
                    txt.Dispose();
                    txt = null;
                    escrito = true;
                    // Marks the first fetched receipt as sent, after the file is closed.
                    await ActualizarEstadoDocumento(recibo.FirstOrDefault().id);
                }
                catch (Exception e)
                {
                    // Same cleanup as for orders: the partial file is removed and the error text
                    // is kept for the email.
                    try { txt?.Dispose(); } catch (Exception) { }
                    if (!escrito && File.Exists(f.FullName)) File.Delete(f.FullName);
                    if (e.InnerException != null)
                        msjinner = e.InnerException.Message + " Recaudos generando plano para Vision";
                    else
                        msjinner = "Error en Recaudos generando plano para Vision";

                    string msjExcepcion = $"Error sincronizando datos de tabla Recaudos generando plano para Vision -------------->>> {msjinner}. Detalle de excepción: {e.ToString()} ";

                }
                if (msjinner != null && !string.IsNullOrEmpty(msjinner.Trim()))
                    await new EmailService(this.UOW).ReportIntegrationError(null, "Integration", msjinner, null);
            }
        }

        /// <summary>
        /// Sets the document's flow state to the sent-to-external-ERP code and sets revisado=1,
        /// anulado=0 and sincronizado=1. The {0} and {1} placeholders are passed to the database as
        /// parameters, not pasted into the SQL. A missing id updates no rows and raises no error.
        /// </summary>
        public async Task ActualizarEstadoDocumento(int ID)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento set estadofludoc={0},revisado=1, anulado=0, sincronizado=1 from dbo.documento Where  documento.id={1}", 
                EstadosFludoc.EnviadoAERPExterno.Codigo, ID);
        }
    }
}
