/*
 * Writes a receipt document from the ERP context into the FoxPro table nota05 over OleDb, and
 * moves the balance, cancellation date and modification stamp of each invoice (nota02) or debit
 * note (nota04) that the receipt pays. GenerarOActualizarRecaudo works on an OleDbCommand supplied
 * by the caller and runs under whatever transaction that command already has. If the receipt is
 * already in nota05, the method first adds each paid amount back to the balances, then deletes the
 * old rows, then inserts new rows. Anular opens its own transaction on the shared
 * ConexionPrisaLix.ConnFox connection and reverses the balances. Only lines that are not auto and
 * whose account starts with 1305 are used.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Pritetra.WelneDor.PrisaLix
{
    public class DocRecaudoFox
    {
        
        /// <summary>
        /// Cache for the nota05 column names. It is filled on the first read of campos_nota05 and
        /// reused by that instance after that.
        /// </summary>
        private List<String> _campos_nota05 = null;

        /// <summary>
        /// Opens the FoxPro connection through ConexionPrisaLix with the given context. Every other
        /// method of the instance needs that connection.
        /// </summary>
        public DocRecaudoFox(ERPContext _OC)
        {
            OC = _OC;
            ConexionPrisaLix.ConectarPrisaLix(OC);            
        }

        /*****************************************************************************************************
          *   PROPERTIES 
          *****************************************************************************************************/

        public ERPContext OC { get; set; }

        /// <summary>
        /// The column list for the nota05 INSERT as one comma-joined string. The same string is
        /// split again to count the placeholders. Its order must match the order in which the
        /// INSERT adds its parameters.
        /// </summary>
        private String campos_nota05
        {
            get
            {
                if (_campos_nota05 == null)
                {
                    _campos_nota05 = new List<String>();
                    _campos_nota05.Add("documentid");
                    _campos_nota05.Add("nume_doc");
                    _campos_nota05.Add("refe_doc");
                    _campos_nota05.Add("conc_doc");
                    _campos_nota05.Add("codi_cli");
                    _campos_nota05.Add("fech_doc");
                    _campos_nota05.Add("cobr_doc");
                    _campos_nota05.Add("valo_doc");
                    _campos_nota05.Add("modifica");
                }
                // Gives
                // "documentid,nume_doc,refe_doc,conc_doc,codi_cli,fech_doc,cobr_doc,valo_doc,modifica",
                // which is nine columns.
                return String.Join(",", _campos_nota05.ToArray());
            }
        }

        /*****************************************************************************************************
        *   METHODS 
        *****************************************************************************************************/
        public void GenerarOActualizarRecaudo(OleDbCommand dbComandoVFP, documento docx)
        {
            // The document is loaded again from OC by id, so the item lines and flags come from
            // the tracked entity and not from docx. If no document has that id, doc is null and
            // the query below throws, which is wrapped as a read error.
            var doc = OC.documento.SingleOrDefault(d => d.id == docx.id);
            decimal? nume_doc = null;
            Boolean EXISTE = false;

            try
            {
                // A receipt counts as already synced when any nota05 row has this document id. The
                // nume_doc of the first row is kept, so rows that are rebuilt keep their old
                // number.
                dbComandoVFP.CommandText = "SELECT documentid, nume_doc FROM nota05 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);                
                using (OleDbDataReader reader = dbComandoVFP.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        EXISTE = true;
                        nume_doc = (decimal?)reader["nume_doc"];                        
                    }
                }                
            }
            catch (Exception e)
            {
                String message = String.Format("Error consultando campo nume_doc en nota05 en foxpro # {0}-{1}", doc.tipo, doc.numero);
                throw new ApplicationException(message, e);
            }
            // A new receipt needs a number. The numexterno length is checked even when the number
            // comes from doc.numero.
            if (!EXISTE)
            {
                int longitudMaxima = 7;
                if (doc.numexterno.Length > longitudMaxima)
                {
                    var mensaje = String.Format("Error porque el numero externo del documento superó la longitud de {0} caracteres.", longitudMaxima);
                    throw new System.ApplicationException(mensaje);
                }                   
                // When the document type numbers itself (consecman), numero is used; otherwise the
                // external number is used. For example, numexterno "0001234" becomes 1234. A value
                // that is not numeric makes Convert.ToInt32 throw here, outside any wrapper.
                nume_doc = doc.tipodoc.consecman ? Convert.ToInt32(doc.numero) : Convert.ToInt32(doc.numexterno);
            }

            // The default client code comes from the receipt's third party and collector. It can
            // be overwritten in the insert loop.
            var codi_cli = BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.cobradorID);

            if (EXISTE)
            {
                // Old receipt lines are deleted and rebuilt from the current item lines, once their
                // effect on the balances is reversed as Anular does, so the rebuild does not take
                // it off a second time. This runs outside the try below, so a failure here is not
                // wrapped with the document number.
                foreach (itcontab itc in doc.itcontabs.Where(i => !i.auto && i.cuentaID.Left(4) == "1305"))
                {
                    // A null docrelaID, or no related document, leaves rela null, and reading
                    // clasedoc then throws.
                    var rela = (from d in OC.documento
                                join td in OC.tipodoc on d.tipo equals td.codigo
                                where d.id == itc.docrelaID
                                select new { numero = d.numero, clasedoc = td.clasedoc }).SingleOrDefault();
                    if (rela.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                        updSaldoc_nota02(dbComandoVFP, Convert.ToInt32(rela.numero), itc.credito - itc.debito);
                    else if (rela.clasedoc == ClasesComprobante.NotaDebitoCausacionCxC.Codigo)
                        DocNotadebitoCxcFox.updSaldoc_nota04(dbComandoVFP, Convert.ToInt32(rela.numero), itc.credito - itc.debito);
                }
                // All earlier rows for the receipt are removed in one statement. The loop below
                // then adds one row per qualifying item line.
                dbComandoVFP.CommandText = "DELETE from nota05 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);                
                dbComandoVFP.ExecuteNonQuery();
            }


            try
            {
                // The same filter as the reversal above, so each row that is reversed has a
                // matching row here.
                foreach (itcontab itc in doc.itcontabs)
                {
                    if (itc.auto)
                        continue;
                    if (itc.cuentaID.Left(4) != "1305")
                        continue;

                    // The explicit cast throws if the line has no related document.
                    int docrelaID = (int)itc.docrelaID;
                    var Consulta = (from d in OC.documento
                                    join td in OC.tipodoc on d.tipo equals td.codigo
                                    where d.id == docrelaID
                                    select new
                                    {
                                        numero = d.numero,
                                        tipo = d.tipo,
                                        terceroID1 = d.terceroID1,
                                        numexterno = d.numexterno,
                                        clasedoc = td.clasedoc
                                    }
                              ).SingleOrDefault();

                    // A receipt line that credits 100 to account 1305 gives valo_doc -100. The
                    // invoice or note balance then drops by 100, and nota05 stores 100 because of
                    // Math.Abs.
                    decimal valo_doc = itc.debito - itc.credito;                    
                    var refe_doc = Convert.ToInt32(Consulta.numero);
                    if (Consulta.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                    {
                        // For invoices, the client code is read from nota02 by its refe_doc
                        // column. The variable lives outside the loop, so a later debit-note line
                        // keeps the last code read here. If no row is found, ExecuteScalar returns
                        // null and the code becomes an empty string.
                        dbComandoVFP.CommandText = "SELECT codi_cli from nota02 WHERE refe_doc=?";
                        dbComandoVFP.Parameters.Clear();
                        dbComandoVFP.Parameters.AddWithValue("?refe_doc", refe_doc);
                        codi_cli = Convert.ToString(dbComandoVFP.ExecuteScalar());
                    }

                    // The collection date is fecha1 when it is set, otherwise the document date.
                    // The same value is written as the invoice's cancellation date and as
                    // cobr_doc.
                    var cobro = doc.fecha1 ?? doc.fecha;
                    var conc_doc = String.Empty;
                    // Related documents of any other class change no balance, and they still get a
                    // nota05 row with an empty conc_doc.
                    if (Consulta.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                    {
                        updfcan_doc_nota02(dbComandoVFP, refe_doc, cobro);
                        updSaldoc_nota02(dbComandoVFP, refe_doc, valo_doc);
                        updModifica_nota02(dbComandoVFP, refe_doc, OC.GetDateTime());

                        conc_doc = Getconc_doc_Nota02(dbComandoVFP, refe_doc);
                    }
                    else  if (Consulta.clasedoc == ClasesComprobante.NotaDebitoCausacionCxC.Codigo)
                    {
                        DocNotadebitoCxcFox.updfcan_doc_nota04(dbComandoVFP, refe_doc, cobro);
                        DocNotadebitoCxcFox.updSaldoc_nota04(dbComandoVFP, refe_doc, valo_doc);
                        DocNotadebitoCxcFox.updModifica_nota04(dbComandoVFP, refe_doc, OC.GetDateTime());

                        conc_doc = DocNotadebitoCxcFox.Getconc_doc_Nota04(dbComandoVFP, refe_doc);
                    }

                    var _campos = campos_nota05.Split(',');
                    // new String('?', 9) gives "?????????". Each character becomes its own string,
                    // and after the join the result is "?,?,?,?,?,?,?,?,?", one placeholder per
                    // column.
                    var _calvalues = new String('?', _campos.Count()).Select(g => g.ToString()).ToArray();
                    var _valores = String.Join(",", _calvalues);

                    dbComandoVFP.CommandText = String.Format("INSERT INTO nota05({0})values({1})", campos_nota05, _valores);
                    dbComandoVFP.Parameters.Clear();
                    // OleDb binds ? placeholders by position, so these nine values must stay in
                    // the same order as campos_nota05. The names given here are not used for
                    // matching.
                    dbComandoVFP.Parameters.AddWithValue("documentid", doc.id);
                    dbComandoVFP.Parameters.AddWithValue("nume_doc", nume_doc);
                    dbComandoVFP.Parameters.AddWithValue("refe_doc", refe_doc);
                    dbComandoVFP.Parameters.AddWithValue("conc_doc", conc_doc);
                    dbComandoVFP.Parameters.AddWithValue("codi_cli", codi_cli);
                    dbComandoVFP.Parameters.AddWithValue("fech_doc", doc.fecha);
                    dbComandoVFP.Parameters.AddWithValue("cobr_doc", cobro);
                    dbComandoVFP.Parameters.AddWithValue("valo_doc", Math.Abs(valo_doc));
                    dbComandoVFP.Parameters.AddWithValue("modifica", OC.GetDateTime());            
                    dbComandoVFP.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                String message = String.Format("Error insertando registro en 'nota05' en foxpro. # {0}-{1}", doc.tipo, doc.numero);
                throw new ApplicationException(message, e);
            }             
            // The flags are only set on the tracked entity and nothing is saved here. An exception
            // above leaves them unchanged.
            doc.sincfox = true;
            doc.sincronizado = true;
        }

        /// <summary>
        /// Reverses a receipt that was synced. For each qualifying line, the paid amount goes back
        /// to the balance of the invoice or debit note and the cancellation date is cleared. The
        /// nota05 rows are kept, with valo_doc set to zero. All of this runs in one transaction,
        /// which is rolled back when a step fails.
        /// </summary>
        public static void Anular(ERPContext OC, documento doc)
        {
            // A document that was never synchronized has nothing in FoxPro to undo, so the method
            // returns without opening a transaction.
            if (!doc.sincronizado)
            {
                return;
            }

            // Reuses the shared connection when there is one, and connects only when it is null.
            if (ConexionPrisaLix.ConnFox == null) {
                ConexionPrisaLix.ConectarPrisaLix(OC);
            }

            using (OleDbCommand dbComandoVFP = new OleDbCommand())
            {
                dbComandoVFP.Connection = ConexionPrisaLix.ConnFox;
                // The transaction is bound to this command. Every helper below runs through the
                // same command, so its updates commit or roll back together.
                dbComandoVFP.Transaction = dbComandoVFP.Connection.BeginTransaction();

                Boolean EXISTE = false;
                try
                {
                    dbComandoVFP.CommandText = "SELECT documentid, nume_doc FROM nota05 WHERE documentid=?";
                    dbComandoVFP.Parameters.Clear();
                    dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);
                    using (OleDbDataReader reader = dbComandoVFP.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            EXISTE = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    String message = String.Format("Error buscando recaudo en nota05 en foxpro # {0}-{1}", doc.tipo, doc.numero);
                    dbComandoVFP.Transaction.Rollback();
                    throw new ApplicationException(message, e);
                }               
                if (EXISTE)
                {
                    try
                    {
                        foreach (itcontab itc in doc.itcontabs)
                        {
                            if (itc.auto)
                                continue;
                            if (itc.cuentaID.Left(4) != "1305")
                                continue;
                            // .Value throws when the line has no related document, and the catch
                            // rolls back everything done before it.
                            var docrelaID = itc.docrelaID.Value;

                            var Consulta = (from d in OC.documento
                                            join td in OC.tipodoc on d.tipo equals td.codigo
                                            where d.id == docrelaID
                                            select new
                                            {
                                                numero = d.numero,
                                                tipo = d.tipo,
                                                terceroID1 = d.terceroID1,
                                                numexterno = d.numexterno,
                                                clasedoc = td.clasedoc
                                            }
                              ).SingleOrDefault();
                            int refe_doc = 0;
                            // This sign is the opposite of the one used when the row was created.
                            // A line crediting 100 adds 100 back to the balance that was lowered
                            // when it was synced.
                            decimal valo_doc = itc.credito - itc.debito;
                            refe_doc = Convert.ToInt32(Consulta.numero);

                            if (Consulta.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                            {
                                updSaldoc_nota02(dbComandoVFP, refe_doc, valo_doc);
                                // Passing null makes the helper write an empty FoxPro date, so the
                                // document no longer looks paid.
                                updfcan_doc_nota02(dbComandoVFP, refe_doc, null);
                            }
                            else if (Consulta.clasedoc == ClasesComprobante.NotaDebitoCausacionCxC.Codigo)
                            {
                                DocNotadebitoCxcFox.updSaldoc_nota04(dbComandoVFP, refe_doc, valo_doc);
                                DocNotadebitoCxcFox.updfcan_doc_nota04(dbComandoVFP, refe_doc, null);
                            }
                        }

                        // The rows stay in nota05 with a zero amount and are not deleted as the
                        // rebuild path deletes them.
                        dbComandoVFP.CommandText = String.Format(@"UPDATE nota05 SET valo_doc=0 WHERE documentid=? ", doc.id);
                        dbComandoVFP.Parameters.Clear();
                        dbComandoVFP.Parameters.AddWithValue("documentid", doc.id);
                        dbComandoVFP.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        String message = String.Format("Error actualizando datos para anulación en 'nota05' en foxpro. # {0}-{1}", doc.tipo, doc.numero);
                        dbComandoVFP.Transaction.Rollback();
                        throw new ApplicationException(message, e);
                    }
                    doc.sincfox = true;
                    doc.sincronizado = true;
                }
                
                // The commit also runs when no nota05 row was found. In that case nothing was
                // changed and the flags stay as they were.
                dbComandoVFP.Transaction.Commit();
            }
            return;            
        }
        /// <summary>
        /// Reads conc_doc from the first nota02 row whose fact_ped matches. It returns an empty
        /// string when there is no row, and also for a DBNull value, because Convert.ToString turns
        /// DBNull into "".
        /// </summary>
        public static String Getconc_doc_Nota02(OleDbCommand oCommanfox, int fact_ped)
        {
            string conc_doc = String.Empty;
            oCommanfox.Parameters.Clear();
            oCommanfox.CommandText = "SELECT conc_doc FROM nota02 WHERE fact_ped=?";
            oCommanfox.Parameters.Clear();
            oCommanfox.Parameters.AddWithValue("?fact_ped", fact_ped);            
            using (OleDbDataReader reader = oCommanfox.ExecuteReader())
            {
                if (reader.Read())
                {
                    conc_doc = Convert.ToString(reader["conc_doc"]);
                }
            }
            return conc_doc;
        }

        public static void updModifica_nota02(OleDbCommand oComando, int numefactura, DateTime modifica)
        {
            // Joins the FoxPro script lines with carriage returns. EXECSCRIPT runs the
            // bracket-delimited strings as one multi-line script.
            string CHR13 = "+chr(13)+";
            try
            {
                // Opens nota02 through the shared-table helper before the script selects it as the
                // work area.
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota02");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + CHR13;
                oComando.CommandText += "[ SELECT nota02 ] " + CHR13;
                oComando.CommandText += "[ modif=? ] " + CHR13;
                oComando.CommandText += "[ factu=? ] " + CHR13;
                oComando.CommandText += "[ UPDATE nota02 SET modifica=modif WHERE fact_ped=factu ] ";
                oComando.CommandText += " )";
                oComando.Parameters.Clear();
                // These bind by position to the ? marks in the order they appear in the script:
                // first the date, then the invoice number.
                oComando.Parameters.AddWithValue("?modif", modifica);
                oComando.Parameters.AddWithValue("?factu", numefactura);                
                oComando.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                String message = String.Format("Error afectando campo 'modifica' de la tabla nota02 en foxpro. #factura {0}", numefactura);
                throw new ApplicationException(message, e);
            }
        }        

        /// <summary>
        /// Adds vrafecta to sald_doc of each nota02 row whose fact_ped matches. A negative amount
        /// lowers the balance: -100 turns 500 into 400, and the reversal then passes +100. No row
        /// changes when no invoice matches.
        /// </summary>
        public static void updSaldoc_nota02(OleDbCommand oComando, int numefactura, decimal vrafecta)
        {
            string CHR13 = "+chr(13)+";
            try {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota02");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + CHR13;
                oComando.CommandText += "[ SELECT nota02 ] " + CHR13;
                oComando.CommandText += "[ factu=?  ] " + CHR13;
                oComando.CommandText += "[ vrafecta=? ] " + CHR13;
                oComando.CommandText += "[ UPDATE nota02 SET sald_doc=sald_doc+vrafecta WHERE fact_ped=factu ] ";
                oComando.CommandText += " )";
                oComando.Parameters.Clear();
                // The name differs from the script variable, but binding is by position: the first
                // ? (factu) gets the invoice number and the second gets the amount.
                oComando.Parameters.AddWithValue("?fact_ped", numefactura);
                oComando.Parameters.AddWithValue("?vrafecta", vrafecta);                
                oComando.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                String message = String.Format("Error afectando campo sald_doc de nota02 en foxpro. #factura {0}", numefactura);
                throw new ApplicationException(message, e);
            }
        }

        /// <summary>
        /// Sets the cancellation date of the invoice to the payment date. With null it writes the
        /// empty FoxPro date {} instead.
        /// </summary>
        public static void updfcan_doc_nota02(OleDbCommand oComando, int numefactura, DateTime? fecharealpago)
        {
            string CHR13 = "+chr(13)+";            
            try
            {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota02");
                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + CHR13;
                oComando.CommandText += "[ SELECT nota02 ] " + CHR13;
                oComando.CommandText += "[ factu=?  ] " + CHR13;
                oComando.CommandText += "[ fechpago=? ] " + CHR13;
                // When the date is null, the empty date literal is written. The fechpago variable
                // is still assigned but not used.
                if (fecharealpago != null) { 
                    oComando.CommandText += "[ UPDATE nota02 SET fcan_doc=fechpago WHERE fact_ped=factu ] ";
                } else {
                    oComando.CommandText += "[ UPDATE nota02 SET fcan_doc={} WHERE fact_ped=factu ] ";
                }
                oComando.CommandText += " )";
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?fact_ped", numefactura);
                // A value is always supplied for the second ?, because the script declares
                // fechpago in both cases. An empty string stands in when there is no date.
                oComando.Parameters.AddWithValue("?fechpago", fecharealpago != null ? (object)fecharealpago.Value : "");                
                oComando.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                String message = String.Format("Error afectando campo fcan_doc de nota02 en foxpro. #factura {0}", numefactura);
                throw new ApplicationException(message, e);
            }
        }
    }
}
