/*
 * Builds audit text for an accounting document from the links between documents and from its
 * accounting lines (itcontab). Three lookups follow the links: the single document this one points
 * to through docrela1, the documents that point back to it, and the documents tied to it through
 * accounting lines in either direction. Each lookup uses navigation data already loaded in the
 * ERPContext when present, and otherwise queries only the type and number of each document.
 * ResumenDocsAfecta joins those results into one text block. BuscarErroresDoc checks each line of
 * the document against its account's requirement flags and against the lines of the document it
 * affects.
 */
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Data.Core;
using Microsoft.EntityFrameworkCore;
using ERP.DAL.Core;
using ERP.Entities;
namespace Pritetra.WelneDor
{
    public class auditoria
    {
        /// <summary>
        /// Returns null when docrela1ID is empty or when the query finds no row for doc.id. An
        /// already loaded navigation is read directly, so no extra round trip is made.
        /// </summary>
        public static string GetDocRelaAfectado(documento doc, ERPContext DC)
        {
            if (doc.docrela1ID.HasValue)
            {
                if (DC.Entry(doc).Reference(t => t.docrela1).IsLoaded)
                    return documento.FormatDoc(doc.docrela1.tipo, doc.docrela1.numero);
                else
                {
                    // Projects only the related document's tipo and numero through doc's own row,
                    // so the related entity is never materialized.
                    var dta = DC.documento.Where(d => d.id == doc.id).Select(d => new { tipo = d.docrela1.tipo, numero = d.docrela1.numero }).FirstOrDefault();
                    if (dta != null)
                        return documento.FormatDoc(dta.tipo, dta.numero);
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the documents whose docrela1ID points at doc, as formatted strings. The result is
        /// an empty list, not null, when none exist.
        /// </summary>
        public static List<string> GetDocRelasAfectantes(documento doc, ERPContext DC)
        {
            if (DC.Entry(doc).Collection(t => t.docrelahijos1).IsLoaded)
                return doc.docrelahijos1.Select(dr => documento.FormatDoc(dr.tipo, dr.numero)).ToList();
            else
            {
                // AsEnumerable moves FormatDoc into memory, so the database returns only tipo and
                // numero pairs.
                var docsAfecta = DC.documento.Where(d => d.docrela1ID == doc.id).
                    Select(d => new { tipo = d.tipo, numero = d.numero }).AsEnumerable().
                    Select(dr => documento.FormatDoc(dr.tipo, dr.numero)).ToList();
                return docsAfecta;
            }
        }

        /// <summary>
        /// Collects the documents referenced by doc's own accounting lines. Lines without a related
        /// document are skipped and repeats collapse, so three lines pointing to the same document
        /// yield one entry.
        /// </summary>
        public static List<string> GetDocsAfectados(documento doc, ERPContext DC)
        {
            if (DC.Entry(doc).Collection(t => t.itcontabs).IsLoaded)
                return doc.itcontabs.Where(i => i.documentorela != null).Select(i => documento.FormatDoc(i.documentorela.tipo, i.documentorela.numero)).Distinct().ToList();
            else
            {
                // Duplicates are removed inside the query, on the tipo and numero pair, before
                // formatting. The loaded branch above removes them after formatting instead.
                var docsAfecta = DC.itcontab.Where(i => i.documentID == doc.id && i.docrelaID != null).
                    Select(i => new { tipo = i.documentorela.tipo, numero = i.documentorela.numero }).Distinct().AsEnumerable().
                    Select(dr => documento.FormatDoc(dr.tipo, dr.numero)).ToList();
                return docsAfecta;
            }
        }

        /// <summary>
        /// Works in the reverse direction of GetDocsAfectados: it returns the documents that own
        /// accounting lines whose docrelaID is doc, with one entry per distinct type and number.
        /// </summary>
        public static List<string> GetDocsAfectantes(documento doc, ERPContext DC)
        {
            if (DC.Entry(doc).Collection(t => t.itcontabsdocrela).IsLoaded)
                return doc.itcontabsdocrela.Select(i => documento.FormatDoc(i.documento.tipo, i.documento.numero)).Distinct().ToList();
            else
            {
                var docsAfecta = DC.itcontab.Where(i => i.docrelaID == doc.id).
                    Select(i => new { tipo = i.documento.tipo, numero = i.documento.numero }).Distinct().AsEnumerable().
                    Select(dr => documento.FormatDoc(dr.tipo, dr.numero)).ToList();
                return docsAfecta;
            }
        }

        /// <summary>
        /// Each non-empty lookup adds a heading followed by one document per line, and the sections
        /// are joined with CRLF. When every lookup is empty the result is an empty string. The four
        /// lookups run in a fixed order, and each may issue its own query.
        /// </summary>
        public static string ResumenDocsAfecta(documento doc, ERPContext oc)
        {
            List<string> listado = new List<string>();
            string resumenDocumRela = null, resumenDocsAfecta = null, resumenDocsAfectados = null, resumenDocsAfectantes = null;
            string docrela = auditoria.GetDocRelaAfectado(doc, oc);
            if (!string.IsNullOrEmpty(docrela))
            {
                resumenDocumRela = "* Documento relacionado: " + docrela;
                listado.Add(resumenDocumRela);
            }
            List<string> docsAfecta = auditoria.GetDocRelasAfectantes(doc, oc);
            if (docsAfecta.Any())
            {
                var str = string.Join("\r\n", docsAfecta);
                resumenDocsAfecta = "* Documentos relacionados que afectan al documento: \r\n" + str;
                listado.Add(resumenDocsAfecta);
            }
            List<string> docsAfectados = auditoria.GetDocsAfectados(doc, oc);
            if (docsAfectados.Any())
            {
                var str = string.Join("\r\n", docsAfectados);
                resumenDocsAfectados = "* Documentos relacionados que afectan al documento: \r\n" + str;
                listado.Add(resumenDocsAfectados);
            }
            List<string> docsAfectantes = auditoria.GetDocsAfectantes(doc, oc);
            if (docsAfectantes.Any())
            {
                var str = string.Join("\r\n", docsAfectantes);
                resumenDocsAfectantes = "* Documentos relacionados que afectan al documento: \r\n" + str;
                listado.Add(resumenDocsAfectantes);
            }
            return string.Join("\r\n", listado);
        }

        /// <summary>
        /// Holds one accounting line flattened together with its account name, its account
        /// requirement flags and the type and number of the document it affects. The checks in
        /// BuscarErroresDoc therefore need no further navigation loads.
        /// </summary>
        public class ItcontabInfo
        {
            public int id { get; set; }
            public int? docrelaID { get; set; }
            public string cuentaID { get; set; }
            public string nomCuenta { get; set; }
            public string terceroID { get; set; }
            public bool reqdoc { get; set; }
            public string docRelaTipo { get; set; }
            public string docRelaNumero { get; set; }
            public bool reqter { get; set; }
            public bool reqart {get;set;}
            public string ccostoID { get; set; }
            public bool reqcco { get; set; }
            public decimal debito { get; set; }
            public decimal credito { get; set; }
        }

        /// <summary>
        /// Holds the few fields of a line belonging to an affected document that are needed to
        /// match on document, third party and account.
        /// </summary>
        public class ItcontabRela
        {
            public int id { get; set; }
            public int documentID { get; set; }
            public string terceroID { get; set; }
            public string cuentaID { get; set; }
        }
        
        /// <summary>
        /// Returns messages in the order the lines are read, and an empty list means no rule fired.
        /// For each line, a required document, third party or cost center must be present. A line
        /// that affects another document must also find, in that document, a line with the same
        /// third party and account.
        /// </summary>
        public static IList<string> BuscarErroresDoc(documento doc, ERPContext DC)
        {
            var erroresContab = new List<string>();
            #region CARGAR DATOS DE IMPUTACION
            var items = DC.itcontab.Where(itc => itc.documentID == doc.id).Select(itc => new ItcontabInfo()
            {
                id = itc.id,
                cuentaID = itc.cuentaID,
                nomCuenta = itc.cuenta.nombre,
                terceroID = itc.terceroID,
                docrelaID = itc.docrelaID,
                ccostoID = itc.ccostoID,
                debito = itc.debito,
                credito = itc.credito,
                docRelaTipo = itc.documentorela.tipo,
                docRelaNumero = itc.documentorela.numero,
                reqart = itc.cuenta.reqart,
                reqcco = itc.cuenta.reqcco,
                reqdoc = itc.cuenta.reqdoc,
                reqter = itc.cuenta.reqter
            }).ToList();
            #endregion
            #region CARGAR DATOS DOCUMENTO RELACIONADO
            // Runs one query per distinct docrelaID and adds all lines of that affected document
            // to rela. A document whose lines point at five different documents therefore triggers
            // five queries.
            var grupRela = items.GroupBy(itc => itc.docrelaID);
            var rela = new List<ItcontabRela>();
            foreach (var group in grupRela)
            {
                var imp = DC.itcontab.Where(itc => itc.documentID == group.Key).Select(d => new ItcontabRela()
                {
                    id = d.id,
                    documentID = d.documentID,
                    terceroID = d.terceroID,
                    cuentaID = d.cuentaID
                }).ToList();
                if (imp != null)
                {
                    if (imp.Count > 0)
                    {
                        rela.AddRange(imp);
                    }
                }
            }
            #endregion
            var ccostosValidar = new List<string>();
            foreach (var itc in items)
            {
                var cuentaError = string.Format("* La cuenta {0}", itc.cuentaID);
                
                if (itc.reqdoc)
                {

                    if (itc.docrelaID == null)
                        erroresContab.Add(cuentaError + " requiere un documento para afectar en la imputación");
                }

                if (itc.reqter)
                {
                    if (string.IsNullOrEmpty(itc.terceroID))
                        erroresContab.Add(cuentaError + " requiere un tercero en la imputación");
                }

                

                if (itc.reqcco)
                {
                    if (string.IsNullOrEmpty(itc.ccostoID))
                    {
                        // Reports this at most once per account: ccostosValidar remembers the
                        // accounts already flagged, so two lines on account 1105 that both lack a
                        // cost center produce a single message.
                        if (!ccostosValidar.Where(t => t == itc.cuentaID).Any())
                            erroresContab.Add(cuentaError + " requiere un centro de costo en la imputación");
                        ccostosValidar.Add(itc.cuentaID);
                    }
                }

               
                // A match needs a line in rela with documentID equal to this line's docrelaID and
                // the same terceroID and cuentaID. The check is skipped entirely when rela is
                // empty, that is, when none of the affected documents had any lines.
                bool exTerceroCuenta = false;
                if (itc.docrelaID != null)
                {
                    if (rela != null)
                    {
                        if (rela.Count > 0)
                        {
                            exTerceroCuenta = rela.Where(t => t.documentID == itc.docrelaID && t.terceroID == itc.terceroID && t.cuentaID == itc.cuentaID).Count() > 0;
                            if (exTerceroCuenta==false)
                                erroresContab.Add(cuentaError + string.Format(" afectó el documento {0}-{1}, pero el tercero o cuenta de la imputación actual, no tiene ningúna relación con ese documento. Este puede presentar un problema de saldo negativo en la cuenta. Ej: (-150,000)", itc.docRelaTipo, itc.docRelaNumero));
                        }
                          
                    }
                       
                }
                
            }
            return erroresContab;
        }

    }
}
