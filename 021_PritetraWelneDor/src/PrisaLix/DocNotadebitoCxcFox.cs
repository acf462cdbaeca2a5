/*
 * Copies a debit-note document from the ERP context into the FoxPro table nota04 over OleDb, and
 * keeps the balance (sald_doc) of the document it references in step. GenerarOActualizar looks for
 * an existing nota04 row for the document. If one exists, it undoes that row's balance effect and
 * deletes the row. It then builds and inserts a new row and applies the new amount through
 * updSaldoc_segunDocr. Anular undoes the stored effect inside a transaction that it opens and
 * commits. The static helpers run FoxPro EXECSCRIPT commands against nota04 after opening it
 * shared, and every value is bound as a positional parameter.
 */
using Fennetix.Common.Core;
using ERP.DAL.Core;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using ERP;
using ERP.Constants;

#nullable disable
namespace Pritetra.WelneDor.PrisaLix;

public class DocNotadebitoCxcFox
{
    /// <summary>
    /// Stores the context and calls ConexionPrisaLix.ConectarPrisaLix with it when the object is
    /// built, so the connection setup runs before any instance method is used.
    /// </summary>
    public DocNotadebitoCxcFox(ERPContext _OC)
    {
        OC = _OC;
        ConexionPrisaLix.ConectarPrisaLix(OC, null);
    }

    public ERPContext OC { get; set; }

    private List<string> _campos_nota04;
    /// <summary>
    /// Builds the 16-name column list once, then returns it comma-joined on each read. The order of
    /// this list must match the order of the AddWithValue calls in the insert, because OleDb binds
    /// ? markers by position and not by name.
    /// </summary>
    private string campos_nota04
    {
        get
        {
            if (_campos_nota04 == null)
            {
                _campos_nota04 = [];
                _campos_nota04.Add("documentid");
                _campos_nota04.Add("nume_doc");
                _campos_nota04.Add("refe_doc");
                _campos_nota04.Add("docr_doc");
                _campos_nota04.Add("conc_doc");
                _campos_nota04.Add("codi_cli");
                _campos_nota04.Add("fech_doc");
                _campos_nota04.Add("valo_doc");
                _campos_nota04.Add("deta_doc");
                _campos_nota04.Add("comi_doc");
                _campos_nota04.Add("sche_doc");
                _campos_nota04.Add("scom_doc");
                _campos_nota04.Add("banc_doc");
                _campos_nota04.Add("moti_doc");
                _campos_nota04.Add("ban1_doc");
                _campos_nota04.Add("nban_doc");
            }
            return string.Join(",", _campos_nota04.ToArray());
        }
    }

    /// <summary>
    /// The caller owns the command and its connection and transaction. The method sets the sync
    /// flags on the reloaded entity but does not save the context.
    /// </summary>
    public void GenerarOActualizar(OleDbCommand dbComandoVFP, documento docx)
    {
        decimal? numedocu;
        // Reloads the tracked entity by id, so the flags set at the end land on the context's own
        // instance; docx only supplies the id.
        documento doc = OC.documento.SingleOrDefault(d => d.id == docx.id);
        numedocu = null;
        bool exists = false;
        // These defaults are only used when a prior row is found, in which case the reader
        // overwrites them.
        int refeAnterior = -1;
        string docrAnterior = string.Empty;
        decimal valoAnterior = 0;
        try
        {
            dbComandoVFP.CommandText = "SELECT documentid, nume_doc, refe_doc, docr_doc, valo_doc FROM nota04 WHERE documentid=?";
            dbComandoVFP.Parameters.Clear();
            dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);
            using (OleDbDataReader dbReader = dbComandoVFP.ExecuteReader())
            {
                if (dbReader.Read())
                {
                    exists = true;
                    // Keeps the previously stored nume_doc, so a regenerated row keeps its FoxPro
                    // number even if doc.numero differs.
                    numedocu = Convert.ToDecimal(dbReader["nume_doc"]);
                    refeAnterior = Convert.ToInt32(dbReader["refe_doc"]);
                    docrAnterior = Convert.ToString(dbReader["docr_doc"]);
                    valoAnterior = Convert.ToDecimal(dbReader["valo_doc"]);
                }
            }
        }
        catch (Exception exc)
        {
            throw new ApplicationException($"Error consultando campo nume_doc en foxpro # {doc.tipo}-{doc.numero}", exc);
        }
        // A new row takes its number from doc.numero, converted to int.
        if (!exists)
            numedocu = Convert.ToInt32(doc.numero);

        string codigo_Cliente = BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.vendedorID);
        // GetCodigoTerceroFox is always called first. When vendedorID is null or empty, its result
        // is replaced by GetFirtsCodigoTerceroFox for the same third party.
        if (string.IsNullOrEmpty(doc.vendedorID))
        {
            codigo_Cliente = BrirotixFoxUtil.GetFirtsCodigoTerceroFox(OC, doc.terceroID1);
        }

        if (exists)
        {
            // Reverses the old row's balance effect before deleting it. For example, a stored row
            // with docr 04, refe 150 and valo 200 calls updSaldoc_nota04(150, -200), and the new
            // values are applied after the insert.
            updSaldoc_segunDocr(dbComandoVFP, docrAnterior, refeAnterior, -valoAnterior);
            dbComandoVFP.CommandText = "DELETE from nota04 WHERE documentid=?";
            dbComandoVFP.Parameters.Clear();
            dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id);
            dbComandoVFP.ExecuteNonQuery();
        }

        try
        {
            string concepto_de_credito = "";
            string docr_doc = "";
            int docrelaID = -1;
            int refe_doc = -1;
            decimal valo_doc = 0;//sera doc.vrtotal
            decimal comi_doc = 0;
            decimal scom_doc = 0;
            string detalle = string.Empty;
            string banc_doc = "";
            string moti_doc = "";
            string ban1_doc = "";
            int nban_doc = 0;
            // Every matching entry overwrites the variables, so the last 1305 or 4135 entry in the
            // collection decides the final values.
            foreach (itcontab itcontab in doc.itcontabs)
            {
                if (StringHelper.Left(itcontab.cuentaID, 4) == "1305")
                {
                    // Requires docrelaID on these entries. A null value throws
                    // InvalidOperationException, which the outer catch wraps.
                    docrelaID = itcontab.docrelaID.Value;
                    // Joins the related document to its tipodoc to read clasedoc, which decides
                    // docr_doc below.
                    var resultado = OC.documento
                                      .Join(OC.tipodoc,
                                            d => d.tipo,
                                            td => td.codigo,
                                            (d, td) => new { d, td }
                                            )
                                      .Where(j => j.d.id == docrelaID)
                                      .Select(h => new {
                                          h.d.numero,
                                          h.d.tipo,
                                          h.d.terceroID1,
                                          h.d.numexterno,
                                          h.td.clasedoc
                                      })
                                      .SingleOrDefault();
                    // If no branch matches, docr_doc keeps its earlier value, initially empty, and
                    // updSaldoc_segunDocr then changes no balance.
                    if (docrelaID == doc.id)
                        docr_doc = "04";//la nota interna
                    else if (resultado.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                        docr_doc = "06";//devolucion en venta
                    else if(resultado.clasedoc == ClasesComprobante.NotaCreditoCausacionCxP.Codigo)
                        docr_doc = "07";//NOTA CREDITO CAUSACION CXP
                    // refe_doc holds the related document's number, which the nota04, nota06 and
                    // nota07 updates match against nume_doc.
                    refe_doc = Convert.ToInt32(resultado.numero);
                    // Net of the entry: debit 0 and credit 350 give 350.
                    valo_doc = Math.Abs(itcontab.debito - itcontab.credito);
                    // Accounts starting with 130595 also match the four-digit test above, so they
                    // get both the reference data and concept 21.
                    if (StringHelper.Left(itcontab.cuentaID, 6) == "130595")
                    {
                        concepto_de_credito = "21";
                        detalle = "Cheque devuelto";
                    }
                }
                else if (StringHelper.Left(itcontab.cuentaID,4) == "4135")
                {
                    concepto_de_credito = "22";
                    detalle = itcontab.detalle;
                }
            }
            // The inserted amount is the document total, whatever per-entry amounts were computed
            // in the loop.
            valo_doc = doc.vrtotal;
            // Takes the first payment whose fpago has tipopago 2 and which carries a cheque.
            itfpago itffpago = doc.itfpagos.Where(itf => itf.fpago.tipopago == 2 && itf.chequeID != null).FirstOrDefault();
            
            // Only a payment whose account is exactly "130595" fills the bank fields. Otherwise
            // comi_doc and scom_doc stay 0, the bank strings stay empty and nban_doc stays 0.
            if(itffpago != null && itffpago.fpago.cuentaID == "130595")
            {
                valo_doc = doc.vrtotal;
                var cuentasCC = doc.itcontabs.Where(itc => itc.cuentaID.StartsWith("1110")).ToList();
                if (cuentasCC.Any())
                {
                    // Largest absolute net among accounts starting with 1110. For example, entries
                    // of 500 and 20 give 500.
                    comi_doc = cuentasCC.Max(itc => Math.Abs(itc.debito - itc.credito));
                }
                var cuentasRendimientos = doc.itcontabs.Where(itc => itc.cuentaID.StartsWith("4210")).ToList();
                if (cuentasRendimientos.Any())
                {
                    // Smallest absolute net among accounts starting with 4210. For example,
                    // entries of 30 and 12 give 12.
                    scom_doc = cuentasRendimientos.Min(itc => Math.Abs(itc.debito - itc.credito));
                }
                
                banc_doc = "34";
                moti_doc = "02";
                ban1_doc = "007";
                nban_doc = !string.IsNullOrEmpty(itffpago.cheque.chequenum) ? int.Parse(itffpago.cheque.chequenum) : 0; // Si lenght > 9 => ERROR
            }

            string[] campos = campos_nota04.Split(',');
            // new string('?', 16) gives sixteen characters, and each becomes a "?" string, so the
            // join yields "?,?,…,?" with one marker per column.
            string[] valparams = new string('?', campos.Count()).Select(g => g.ToString()).ToArray();
            string cparamfox = string.Join(",", valparams);

            dbComandoVFP.CommandText = $"INSERT INTO nota04({campos_nota04})values({cparamfox})";
            dbComandoVFP.Parameters.Clear();
            // The parameter names are for reading only. Binding follows this call order, which
            // matches campos_nota04.
            dbComandoVFP.Parameters.AddWithValue("documentid", doc.id);
            dbComandoVFP.Parameters.AddWithValue("nume_doc", numedocu);
            dbComandoVFP.Parameters.AddWithValue("refe_doc", refe_doc);
            dbComandoVFP.Parameters.AddWithValue("docr_doc", docr_doc);
            dbComandoVFP.Parameters.AddWithValue("conc_doc", concepto_de_credito);
            dbComandoVFP.Parameters.AddWithValue("codi_cli", codigo_Cliente);
            dbComandoVFP.Parameters.AddWithValue("fech_doc", doc.fecha);
            dbComandoVFP.Parameters.AddWithValue("valo_doc", valo_doc);
            dbComandoVFP.Parameters.AddWithValue("deta_doc", detalle);
            dbComandoVFP.Parameters.AddWithValue("comi_doc", comi_doc);
            // sche_doc receives the same value as comi_doc.
            dbComandoVFP.Parameters.AddWithValue("sche_doc", comi_doc);
            dbComandoVFP.Parameters.AddWithValue("scom_doc", scom_doc);
            dbComandoVFP.Parameters.AddWithValue("banc_doc", banc_doc);
            dbComandoVFP.Parameters.AddWithValue("moti_doc", moti_doc);
            dbComandoVFP.Parameters.AddWithValue("ban1_doc", ban1_doc);
            dbComandoVFP.Parameters.AddWithValue("nban_doc", nban_doc);
            dbComandoVFP.ExecuteNonQuery();

            // Applies the new amount positively to the referenced document, so it mirrors the
            // negated reversal done before the delete.
            updSaldoc_segunDocr(dbComandoVFP, docr_doc, refe_doc, valo_doc);
        }
        catch (Exception exc)
        {
            throw new ApplicationException($"Error insertando registro en 'nota04' en foxpro. # {doc.tipo}-{doc.numero}", exc);
        }

        // The flags are set only after the insert and the balance update succeed, because any
        // exception above leaves them unchanged.
        doc.sincfox = true;
        doc.sincronizado = true;
    }

    /// <summary>
    /// A document not marked sincronizado returns at once without touching FoxPro. Otherwise the
    /// stored row must exist, or an ApplicationException is thrown.
    /// </summary>
    public static void Anular(ERPContext OC, documento doc)
    {
        if (!doc.sincronizado)
            return;

        // Reconnects through ConexionPrisaLix when the shared connection is null, before a command
        // is built on it.
        if (ConexionPrisaLix.ConnFox == null)
            ConexionPrisaLix.ConectarPrisaLix(OC, null);

        using (OleDbCommand dbComandoVFP = new OleDbCommand { Connection = ConexionPrisaLix.ConnFox })
        {
            using OleDbTransaction transaccion = dbComandoVFP.Connection.BeginTransaction();
            // The transaction is disposed by its using block. If an exception comes before Commit,
            // disposal rolls the balance change back.
            dbComandoVFP.Transaction = transaccion;

            int refe_doc = -1;
            string docr_doc = string.Empty;
            decimal valo_doc = 0;
            dbComandoVFP.Parameters.Clear();
            dbComandoVFP.CommandText = "SELECT refe_doc, docr_doc, valo_doc FROM nota04 WHERE documentid=?";
            dbComandoVFP.Parameters.Clear();
            dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());
            bool exists = false;
            try
            {
                using (OleDbDataReader dbReader = dbComandoVFP.ExecuteReader())
                {
                    if (dbReader.Read())
                    {
                        exists = true;
                        refe_doc = Convert.ToInt32(dbReader["refe_doc"]);
                        docr_doc = Convert.ToString(dbReader["docr_doc"]);
                        valo_doc = Convert.ToDecimal(dbReader["valo_doc"]);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new ApplicationException($"Error buscando registro en nota04 en foxpro # {doc.tipo}-{doc.numero}", exc);
            }

            // A missing row counts as an error rather than a no-op, so the caller learns that the
            // note never reached FoxPro.
            if (!exists)
            {
                throw new ApplicationException($"No se encontrò el documento en nota04 en foxpro # {doc.tipo}-{doc.numero}");
            }

            // The same dispatch on docr_doc as during generation, applied with the stored amount negated.
            updSaldoc_segunDocr(dbComandoVFP, docr_doc, refe_doc, -valo_doc);

            
            // Commits only after the balance reversal, so the read and the update succeed or fail
            // together.
            dbComandoVFP.Transaction.Commit();
        }
    }

    /// <summary>
    /// Returns conc_doc of the first nota04 row whose nume_doc equals fact_ped, or an empty string
    /// when none matches.
    /// </summary>
    public static string Getconc_doc_Nota04(OleDbCommand oCommanfox, int fact_ped)
    {
        string conc_doc = string.Empty;
        oCommanfox.Parameters.Clear();
        oCommanfox.CommandText = "SELECT conc_doc FROM nota04 WHERE nume_doc=?";
        oCommanfox.Parameters.Clear();
        oCommanfox.Parameters.AddWithValue("?fact_ped", fact_ped);
        using (OleDbDataReader dbReader = oCommanfox.ExecuteReader())
        {
            if (dbReader.Read())
            {
                conc_doc = Convert.ToString(dbReader["conc_doc"]);
            }
        }
        return conc_doc;
    }

    /// <summary>
    /// Sets the modifica date on every nota04 row whose nume_doc matches numefactura, using the
    /// same EXECSCRIPT pattern as the other helpers.
    /// </summary>
    public static void updModifica_nota04(
        OleDbCommand oComando,
        int numefactura,
        DateTime modifica)
    {
        // Joins bracket-quoted FoxPro string literals with chr(13), so EXECSCRIPT receives a
        // multi-line script: "EXECSCRIPT([  ] +chr(13)+[ SELECT nota04 ] +chr(13)+…)".
        string CHR13 = "+chr(13)+";
        try
        {
            // Opens nota04 shared on this command before the script selects it as the work area.
            BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota04");
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText = oComando.CommandText + "[  ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ SELECT nota04 ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ modif=? ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ factu=? ] " + CHR13;
            oComando.CommandText += "[ UPDATE nota04 SET modifica=modif WHERE nume_doc=factu ] ";
            oComando.CommandText += " )";
            oComando.Parameters.Clear();
            // Order matters: the first parameter feeds modif= and the second feeds factu=,
            // matching the ? markers in the script.
            oComando.Parameters.AddWithValue("?modif", modifica);
            oComando.Parameters.AddWithValue("?factu", numefactura);
            oComando.ExecuteNonQuery();
        }
        catch (Exception exc)
        {
            throw new ApplicationException($"Error afectando campo 'modifica' de la tabla nota04 en foxpro. #factura {numefactura}", exc);
        }
    }

    /// <summary>
    /// Routes a balance change by docr_doc: "04" stays in this class, while "06" and "07" go to
    /// DocNotacreditoCxpFox. Any other code, including empty, changes nothing.
    /// </summary>
    private static void updSaldoc_segunDocr(OleDbCommand dbComandoVFP, string docr_doc, int refe_doc, decimal valo_doc)
    {
        if (docr_doc == "04")
            updSaldoc_nota04(dbComandoVFP, refe_doc, valo_doc);
        else if (docr_doc == "06")
            DocNotacreditoCxpFox.updSaldoc_nota06(dbComandoVFP, refe_doc, valo_doc);
        else if (docr_doc == "07")
            DocNotacreditoCxpFox.updSaldoc_nota07(dbComandoVFP, refe_doc, valo_doc);
    }

    /// <summary>
    /// Adds vrafecta to sald_doc of the nota04 rows whose nume_doc equals numefactura. A negative
    /// amount subtracts, so a balance of 1000 with vrafecta -200 becomes 800; reversals rely on
    /// this.
    /// </summary>
    public static void updSaldoc_nota04(
        OleDbCommand oComando,
        int numefactura,
        decimal vrafecta)
    {
        string CHR13 = "+chr(13)+";
        try
        {
            BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota04");
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText = oComando.CommandText + "[  ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ SELECT nota04 ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ factu=?  ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ vrafecta=? ] " + CHR13;
            oComando.CommandText += "[ UPDATE nota04 SET sald_doc=sald_doc+vrafecta WHERE nume_doc=factu ] ";
            oComando.CommandText += " )";
            oComando.Parameters.Clear();
            // Binds by position to the first ? (factu), so the name used here has no effect on
            // matching.
            oComando.Parameters.AddWithValue("?fact_ped", numefactura);
            oComando.Parameters.AddWithValue("?vrafecta", vrafecta);
            oComando.ExecuteNonQuery();
        }
        catch (Exception exc)
        {
            throw new ApplicationException($"Error afectando campo sald_doc de nota04 en foxpro. #factura {numefactura}", exc);
        }
    }

    /// <summary>
    /// Writes the payment date into fcan_doc of the nota04 rows matching numefactura, or clears it
    /// when no date is given.
    /// </summary>
    public static void updfcan_doc_nota04(
        OleDbCommand oComando,
        int numefactura,
        DateTime? fecharealpago)
    {
        string CHR13 = "+chr(13)+";
        try
        {
            BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "nota04");
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText = oComando.CommandText + "[  ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ SELECT nota04 ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ factu=?  ] " + CHR13;
            oComando.CommandText = oComando.CommandText + "[ fechpago=? ] " + CHR13;
            // With no date, the script assigns the empty FoxPro date literal {} instead of using
            // fechpago.
            if (fecharealpago != null)
            {
                oComando.CommandText += "[ UPDATE nota04 SET fcan_doc=fechpago WHERE nume_doc=factu ] ";
            }
            else
            {
                oComando.CommandText += "[ UPDATE nota04 SET fcan_doc={} WHERE nume_doc=factu ] ";
            }
            oComando.CommandText += " )";
            oComando.Parameters.Clear();
            oComando.Parameters.AddWithValue("?fact_ped", numefactura);
            // A parameter is still bound when the date is null, an empty string, so both ? markers
            // in the script always receive a value.
            oComando.Parameters.AddWithValue("?fechpago", fecharealpago != null ? (object)fecharealpago.Value : "");
            oComando.ExecuteNonQuery();
        }
        catch (Exception exc)
        {
            throw new ApplicationException($"Error afectando campo fcan_doc de nota04 en foxpro. #factura {numefactura}", exc);
        }
    }
}
