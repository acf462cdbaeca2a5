/*
 * Copies an ERP credit-note document into the FoxPro table nota07 through OleDb and keeps the
 * sald_doc balances of related FoxPro records in step. GenerarOActualizar reads the document's
 * accounting lines, replaces any earlier nota07 row with a freshly built one, and then adds the
 * affected amount to the balance of the linked record in nota07, nota04 or nota02. Anular reads
 * the stored row back and applies the opposite adjustment inside its own transaction. The
 * updSaldoc_ helpers do the balance change with a FoxPro EXECSCRIPT that takes two positional
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Integration.Util;
using Pritetra.WelneDor;

namespace Pritetra.WelneDor.PrisaLix
{
    public class DocNotacreditoCxpFox
    {
        /// <summary>
        /// Opens the shared FoxPro connection as soon as the object is built, so the instance
        /// methods can run on commands tied to it.
        /// </summary>
        public DocNotacreditoCxpFox(ERPContext _OC)
        {
            OC = _OC;
            ConexionPrisaLix.ConectarPrisaLix(OC, null);
        }

        /// <summary>
        /// Built once on first use, so later reads of campos_nota07 reuse the same list.
        /// </summary>
        private List<string> _campos_nota07;

        public ERPContext OC { get; set; }

        /// <summary>
        /// The column order here is the order the INSERT parameters must be added in, because OleDb
        /// binds ? placeholders by position.
        /// </summary>
        private string campos_nota07
        {
            get
            {
                if (_campos_nota07 == null)
                {
                    _campos_nota07 = new List<string>();
                    _campos_nota07.Add("documentid");
                    _campos_nota07.Add("nume_doc");
                    _campos_nota07.Add("refe_doc");
                    _campos_nota07.Add("docr_doc");
                    _campos_nota07.Add("conc_doc");
                    _campos_nota07.Add("codi_cli");
                    _campos_nota07.Add("fech_doc");
                    _campos_nota07.Add("valo_doc");
                    _campos_nota07.Add("deta_doc");
                }
                return String.Join(",", _campos_nota07.ToArray());
            }
        }

        /// <summary>
        /// Runs on the caller's command, so its connection and any transaction belong to the
        /// caller. Only docx.id is read; every other value comes from the copy reloaded from OC.
        /// </summary>
        public void GenerarOActualizar(OleDbCommand dbComandoVFP, documento docx)
        {
            var doc = OC.documento
                .SingleOrDefault(d => d.id == docx.id);

            //documento existente?
            decimal? documenid = null;

            bool existe = false;
            try
            {
                // A hit keeps the FoxPro number already stored in nume_doc, so the rebuilt row
                // keeps its earlier number.
                dbComandoVFP.CommandText = "SELECT documentid, nume_doc FROM nota07 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);

                using (var r = dbComandoVFP.ExecuteReader())
                {
                    if (r.Read())
                    {
                        existe = true;
                        documenid = (decimal)r["nume_doc"];
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error consultando campo nume_doc en foxpro # {0}-{1}",
                    doc.tipo, doc.numero), ex);
            }
            if (!existe)
            {
                // A new row takes its FoxPro number from the document's own numero.
                documenid = Convert.ToInt32(doc.numero);
            }

            var codigo_cli = BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.vendedorID);

            //delete
            if (existe)
            {
                // The old row is removed so the INSERT below can recreate it with current values.
                // This step sits outside the try, so its errors reach the caller without the
                // ApplicationException wrapper.
                dbComandoVFP.CommandText = "DELETE from nota07 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);
                dbComandoVFP.ExecuteNonQuery();
            }

            try
            {
                var concepto = "22";
                var docrelacionado = "";
                var refe_doc = -1;
                var vrafecta = ((decimal)0.00);
                var observaciones2 = string.Empty;

                // Each 1305 line overwrites the earlier link values, so with several such lines
                // the last one decides refe_doc, docr_doc and the amount.
                foreach (var itc in doc.itcontabs)
                {
                    if (itc.cuentaID.Left(4)=="1305")
                    {
                        var docrelaID = itc.docrelaID.Value;
                        var docalaq = (from d in OC.documento
                                       join td in OC.tipodoc on d.tipo equals td.codigo
                                       where d.id == docrelaID
                                       select new { d.numero, d.tipo, d.terceroID1, d.numexterno, td.clasedoc })
                                    .SingleOrDefault();

                        // A link back to the document itself is tagged "07". Otherwise the linked
                        // document's clasedoc picks "02" or "04", and if it matches neither,
                        // docrelacionado keeps its earlier value.
                        if (docrelaID==doc.id)
                        {
                            docrelacionado = "07";
                        }
                        else if (docalaq.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                        {
                            docrelacionado = "02";
                        }
                        else if (docalaq.clasedoc == ClasesComprobante.NotaDebitoCausacionCxC.Codigo)
                        {
                            docrelacionado = "04";
                        }
                        
                        refe_doc = Convert.ToInt32(docalaq.numero);
                        // For "02" and "04" the sign is kept: debit 0 and credit 100 give -100.
                        // For other tags the value is made positive, so the same line gives 100.
                        vrafecta = Convert.ToDecimal((docrelacionado == "02" || docrelacionado == "04") ? 
                            (itc.debito - itc.credito) : Math.Abs(itc.debito - itc.credito));

                        // With no seller on the document, the client code comes from the third
                        // party of the 1305 line in place of the one looked up earlier.
                        if (String.IsNullOrEmpty(doc.vendedorID))
                        {
                            codigo_cli = BrirotixFoxUtil.GetFirtsCodigoTerceroFox(OC, itc.terceroID);
                        }
                    }  else if (itc.cuentaID.Left(4) == "4175") {
                        concepto = "22";
                        observaciones2 =   itc.detalle;
                    }

                }
                    
                string[] vcampos = campos_nota07.Split(',');
                // With 9 columns, new string('?', 9) is split into single characters and joined,
                // giving "?,?,?,?,?,?,?,?,?".
                string valores = String.Join(",", new string('?', vcampos.Count()).Select(g => g.ToString()).ToArray());

                dbComandoVFP.CommandText =
                    String.Format("INSERT INTO nota07({0})values({1})", campos_nota07, valores);
                dbComandoVFP.Parameters.Clear();

              
                // These must stay in the same order as campos_nota07, because the names given here
                // do not decide the binding.
                dbComandoVFP.Parameters.AddWithValue("documentid", doc.id);     //documentid
                dbComandoVFP.Parameters.AddWithValue("nume_doc", documenid);    //nume_doc
                dbComandoVFP.Parameters.AddWithValue("refe_doc", refe_doc);     //refe_doc
                dbComandoVFP.Parameters.AddWithValue("docr_doc", docrelacionado);      //docr_doc
                dbComandoVFP.Parameters.AddWithValue("conc_doc", concepto);     //conc_doc
                dbComandoVFP.Parameters.AddWithValue("codi_cli", codigo_cli);   //codi_cli
                dbComandoVFP.Parameters.AddWithValue("fech_doc", doc.fecha);    //fech_doc
                // Only the absolute amount is stored, so Anular has to work out the sign again
                // from the accounting lines.
                dbComandoVFP.Parameters.AddWithValue("valo_doc", Math.Abs(vrafecta));       //total
                dbComandoVFP.Parameters.AddWithValue("deta_doc", observaciones2);       //deta_doc
 
                dbComandoVFP.ExecuteNonQuery();

                // The signed vrafecta is added to sald_doc of the linked record. When
                // docrelacionado is still empty, no balance is changed.
                if (docrelacionado == "07")
                {
                    updSaldoc_nota07(dbComandoVFP, refe_doc, vrafecta);
                }
                else if (docrelacionado == "04")
                {
                    DocNotadebitoCxcFox.updSaldoc_nota04(dbComandoVFP, refe_doc, vrafecta);
                }
                else if (docrelacionado == "02")
                {
                    DocRecaudoFox.updSaldoc_nota02(dbComandoVFP, refe_doc, vrafecta);
                }
            
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error insertando registro en 'nota04' en foxpro. # {0}-{1}",
                    doc.tipo, doc.numero), ex);
            }

            // The sync flags are set on the tracked entity only. Saving them is left to the
            // caller.
            doc.sincfox = true;
            doc.sincronizado = true;
        }

        public static void Anular(ERPContext OC, documento doc)
        {
            // Documents never marked as synchronized have nothing in FoxPro to reverse.
            if (!doc.sincronizado)
            {
                return;
            }
            if (ConexionPrisaLix.ConnFox == null)
            {
                ConexionPrisaLix.ConectarPrisaLix(OC, null);
            }
            using (var dbComandoVFP = new OleDbCommand())
            {
                dbComandoVFP.Connection = ConexionPrisaLix.ConnFox;
                // If anything throws before Commit, disposing the transaction without a commit
                // rolls back the balance changes made here.
                using (var transaccion = dbComandoVFP.Connection.BeginTransaction())
                {
                dbComandoVFP.Transaction = transaccion;

                var numeroRecibo = -1;
                var doccruce = string.Empty;
                var vrafecta = ((decimal)0.00);

                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.CommandText = "SELECT refe_doc, docr_doc, valo_doc FROM nota07 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                // Here the id is sent as a string, while GenerarOActualizar sends it as a number.
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());

                var existe = false;
                try
                {
                    using (var r = dbComandoVFP.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            existe = true;
                            numeroRecibo = Convert.ToInt32(r["refe_doc"]);
                            doccruce = Convert.ToString(r["docr_doc"]);
                            vrafecta = Convert.ToDecimal(r["valo_doc"]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(string.Format("Error buscando registro en nota07 en foxpro # {0}-{1}",
                        doc.tipo, doc.numero), ex);
                }
                if (!existe)
                {
                    // A synchronized document with no nota07 row stops the reversal before any
                    // balance is touched.
                    throw new ApplicationException(string.Format("No se encontrò el documento en nota07 en foxpro # {0}-{1}",
                        doc.tipo, doc.numero));
                }

                // Invoices and debit notes were adjusted by debit minus credit of the last 1305
                // entry, so the reversal takes the opposite sign of that difference.
                if (doccruce == "02" || doccruce == "04")
                {
                    var ultimoCruce = doc.itcontabs.LastOrDefault(i => i.cuentaID.Left(4) == "1305");
                    // Example: if the last 1305 line had debit 50 and credit 0, the original
                    // adjustment was +50 and the stored value is 50, so it becomes -50. If that
                    // line had credit 100, the original was -100, and the stored 100 is added back
                    // unchanged.
                    if (ultimoCruce != null && Convert.ToDecimal(ultimoCruce.debito - ultimoCruce.credito) > 0)
                    {
                        vrafecta = -vrafecta;
                    }
                }

                if (doccruce == "07")
                {
                    // "07" links were adjusted by a positive amount, so the reversal always
                    // subtracts it.
                    updSaldoc_nota07(dbComandoVFP, numeroRecibo, -vrafecta);
                }
                else if (doccruce == "04")
                {
                    DocNotadebitoCxcFox.updSaldoc_nota04(dbComandoVFP, numeroRecibo, vrafecta);
                }
                else if (doccruce == "02")
                {
                    DocRecaudoFox.updSaldoc_nota02(dbComandoVFP, numeroRecibo, vrafecta);
                }

                dbComandoVFP.Transaction.Commit();
                }
            }
        }

        /// <summary>
        /// The two ? marks are filled in order, first factu and then vrafecta, whatever names the
        /// parameters carry. The script lines are joined with chr(13), so EXECSCRIPT runs them as
        /// separate statements.
        /// </summary>
        public static void updSaldoc_nota07(OleDbCommand oComando, int numefactura, decimal vrafecta)
        {
            var CHR13 = "+chr(13)+";
            try
            {
                // The table is opened in shared mode first, so the script's SELECT nota07 can find
                // it.
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota07");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + CHR13;
                oComando.CommandText += "[ SELECT nota07 ] " + CHR13;
                oComando.CommandText += "[ factu=?  ] " + CHR13;
                oComando.CommandText += "[ vrafecta=? ] " + CHR13;
                oComando.CommandText += "[ UPDATE nota07 SET sald_doc=sald_doc+vrafecta WHERE nume_doc=factu ] ";
                oComando.CommandText += " )";

                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?fact_ped", numefactura);
                oComando.Parameters.AddWithValue("?vrafecta", vrafecta);
                oComando.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format(
                    "Error afectando campo sald_doc en nota07 en foxpro. #factura {0}", numefactura), ex);
            }
        }

        /// <summary>
        /// Works like updSaldoc_nota07, but selects and updates nota06 and matches on its nume_doc.
        /// </summary>
        public static void updSaldoc_nota06(OleDbCommand oComando, int numefactura, decimal vrafecta)
        {
            var CHR13 = "+chr(13)+";
            try
            {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota06");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + CHR13;
                oComando.CommandText += "[ SELECT nota06 ] " + CHR13;
                oComando.CommandText += "[ factu=?  ] " + CHR13;
                oComando.CommandText += "[ vrafecta=? ] " + CHR13;
                oComando.CommandText += "[ UPDATE nota06 SET sald_doc=sald_doc+vrafecta WHERE nume_doc=factu ] ";
                oComando.CommandText += " )";

                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?fact_ped", numefactura);
                oComando.Parameters.AddWithValue("?vrafecta", vrafecta);
                oComando.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format(
                    "Error afectando campo sald_doc en nota06 en foxpro. #factura {0}", numefactura), ex);
            }
        }
    }
}
