/*
 * Copies inventory note documents from the ERP context into FoxPro tables over OleDb, with entries
 * going to bode01 and exits to bode03 as one row per document item, and adjusts stock totals per
 * item through helper calls. Each GenerarOActualizar method reloads the document from OC, reuses
 * or assigns the FoxPro number, deletes the earlier rows, moves stock only for items whose
 * sincfoxc is still null and then marks them, and reinserts every item row. Those instance methods
 * run on the command the caller passes in, so the caller supplies the connection and any
 * transaction. AnularEntrada instead opens its own transaction on the shared
 * ConexionPrisaLix.ConnFox connection, zeroes the bode01 quantities and reverses the synced item
 * quantities. The flags these methods set on the entities are only set in memory; persisting them
 * is left to the context's owner.
 */
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Pritetra.WelneDor.PrisaLix {

    /// <summary>
    /// clase que se encarga de insertar o actualizar o anular registros de los documentos de notas de inventario a foxpro en tablas bode01 y bode03
    /// </summary>
    public class DocNotainvFox {

        #region Constructor
        /// <summary>
        /// Keeps the context for later document reloads and passes it to
        /// ConexionPrisaLix.ConectarPrisaLix when the instance is built.
        /// </summary>
        public DocNotainvFox(ERPContext _OC) {
            OC = _OC;
            
            Pritetra.WelneDor.PrisaLix.ConexionPrisaLix.ConectarPrisaLix(OC);
        }

        #endregion Constructor

        /// <summary>
        /// Atributo que guarda el contexto de coneccion
        /// </summary>
        public ERPContext OC {
            get; set;
        }




        /// <summary>
        /// Builds the bode01 column list once, caches it in _campos_bode01 and returns it
        /// comma-joined. The INSERT in GenerarOActualizarEntrada binds its positional ? parameters
        /// in this same order, so adding, removing or moving a column here needs the same change to
        /// the AddWithValue calls there.
        /// </summary>
        private string campos_Entrada {
            get {
                if (_campos_bode01 == null) {
                    _campos_bode01 = new List<string>();
                    _campos_bode01.Add("documentid");
                    _campos_bode01.Add("nume_doc");
                    _campos_bode01.Add("fact_doc");
                    _campos_bode01.Add("codi_pro");
                    _campos_bode01.Add("conc_doc");
                    _campos_bode01.Add("fech_doc");
                    _campos_bode01.Add("prov_doc");
                    _campos_bode01.Add("caja_doc");
                    _campos_bode01.Add("unid_doc");
                    _campos_bode01.Add("cost_pro");
                    _campos_bode01.Add("neiva");
                }
                return string.Join(",", _campos_bode01.ToArray());
            }
        }

        private List<string> _campos_bode01;

        /// <summary>
        /// Same lazy pattern for the 8 bode03 columns; GenerarOActualizarSalida adds its parameter
        /// values in exactly this order.
        /// </summary>
        private string campos_Salida {
            get {
                if (_campos_bode03 == null) {
                    _campos_bode03 = new List<string>();
                    _campos_bode03.Add("documentid");
                    _campos_bode03.Add("nume_doc");
                    _campos_bode03.Add("codi_pro");
                    _campos_bode03.Add("conc_doc");
                    _campos_bode03.Add("fech_doc");
                    _campos_bode03.Add("unid_doc");
                    _campos_bode03.Add("cost_pro");
                    _campos_bode03.Add("neiva");
                }
                return string.Join(",", _campos_bode03.ToArray());
            }
        }

        private List<string> _campos_bode03;


        /// <summary>
        /// Indica si la entrada o la salida es de un traslado entre bodegas
        /// </summary>
        public bool EsTrasladoEntreBodega { get; set; }




        /// <summary>
        /// Warehouse codes compared with itart.bodegaID and documento.bodegaID. BodeMala and
        /// BodeNeivaMala send quantities through UpdCantMALA_PRO and concept "14", while BodeNEIVA
        /// and BodeNeivaMala set the neiva column to true.
        /// </summary>
        public static string BodePrincipal { get { return "000"; } }
        public static string BodeMala { get { return "001"; } }
        public static string BodeNEIVA { get { return "NEIVA"; } }
        public static string BodeNeivaMala { get { return "MLNEIV"; } }

        /// <summary>
        /// Reads the counter ordenc_n from numera and writes it back plus one, returning the value
        /// that was read. With ordenc_n at 57, the entry is numbered 57 and the table holds 58
        /// afterward. Any failure is rethrown wrapped in ApplicationException, so the initial -1 is
        /// never returned.
        /// </summary>
        private int ObtenerConsecEntradaComprasFox(OleDbCommand tsql2) {
            int res = -1;
            try {
                tsql2.CommandText = "SELECT ordenc_n FROM numera";
                tsql2.Parameters.Clear();
                res = Convert.ToInt32(tsql2.ExecuteScalar());
                tsql2.CommandText = "UPDATE numera SET ordenc_n=? ";
                tsql2.Parameters.Clear();
                // OleDb binds ? placeholders by position, so this parameter's name has no effect
                // and its value fills ordenc_n.
                tsql2.Parameters.AddWithValue("?acta_n", res + 1);
                tsql2.ExecuteNonQuery();
            }
            catch (Exception err) {
                throw new ApplicationException("Error obteniendo NUEVO numero de consecutivo para Entrada ", err);
            }
            return res;
        }

        /// <summary>
        /// Pasa el documento entrada a foxpro bode01 [o borra si ya existe]
        /// </summary>
        /// <param name="dbComandoVFP"></param>
        /// <param name="docx"></param>
        public void GenerarOActualizarEntrada(OleDbCommand dbComandoVFP, documento docx) {
            // se vuelve a consultar el documento con un nuevo contexto
            documento doc = this.OC.documento.SingleOrDefault(d => d.id == docx.id);
            // doc is looked up in OC by id, so it must exist there; docx only supplies that id.
            string numeroDoc = null;
            var FechaEntrada = doc.fecha.Date;
            bool docExiste = false;
            string codiProvFox = string.Empty;
            var conceptoID = doc.conceptoID;
            var claseDoc = doc.tipodoc.clasedoc;
            // Purchase documents are always filed under concept "13" and dated by fecharecibe when
            // it has a value, otherwise by fecha.
            if (claseDoc == ClasesComprobante.Compras.Codigo ) {
                conceptoID = "13";
                if (doc.fecharecibe != null) {
                    FechaEntrada = doc.fecharecibe.Value.Date;
                }
            }
            try {
                // The supplier lookup runs for concept "13" whether it was forced above or came
                // from the document. If provee has no matching row, codiProvFox stays empty and
                // the rows are inserted with an empty prov_doc.
                if (conceptoID == "13") {
                    dbComandoVFP.CommandText = "SELECT codi_prov FROM provee WHERE ident_prov=?";
                    dbComandoVFP.Parameters.Clear();
                    dbComandoVFP.Parameters.AddWithValue("?ident_prov", BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1));
                    using (OleDbDataReader drProvFox = dbComandoVFP.ExecuteReader()) {
                        if (drProvFox.Read()) {
                            codiProvFox = Convert.ToString(drProvFox["codi_prov"]);
                        }
                    }
                }
            }
            catch (Exception err) {
                throw new ApplicationException(string.Format("Error consultando campo codi_prov en foxpro para el proveedor {0} ", doc.terceroID1), err);
            }
            try {
                // An earlier sync is detected by bode01 rows carrying this document id. The first
                // row's nume_doc is kept, so a resync reuses the same FoxPro number.
                dbComandoVFP.CommandText = "SELECT nume_doc FROM bode01 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());
                using (OleDbDataReader drDocFox = dbComandoVFP.ExecuteReader()) {
                    if (drDocFox.Read()) {
                        docExiste = true;
                        numeroDoc = Convert.ToString(drDocFox["nume_doc"]);
                    }
                }
            }
            catch (Exception err) {
                throw new ApplicationException(string.Format("Error consultando campo nume_doc en foxpro # {0}-{1}", doc.tipo, doc.numero), err);
            }

            if (!docExiste) {
                // New purchase and purchase-order entries draw the next number from numera. Other
                // classes use doc.numero after Convert.ToInt32, so it must convert to an Int32,
                // and the stored text is that integer.
                if (claseDoc == ClasesComprobante.Compras.Codigo || claseDoc == ClasesComprobante.OrdenDeCompra.Codigo) {
                    numeroDoc = ObtenerConsecEntradaComprasFox(dbComandoVFP).ToString();
                }
                else {
                    numeroDoc = Convert.ToInt32(doc.numero).ToString();
                }
            }
            else {
                // Every earlier bode01 row of the document is deleted here and all items are
                // reinserted below. This delete leaves stock totals untouched, which is why the
                // quantity loop depends on sincfoxc.
                try {
                    dbComandoVFP.Parameters.Clear();
                    dbComandoVFP.CommandText = "DELETE FROM bode01 WHERE documentid=?";
                    dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());
                    dbComandoVFP.ExecuteNonQuery();
                }
                catch (Exception err) {
                    throw new ApplicationException(string.Format("Error eliminando registro(s) de bode01 en foxpro # {0}-{1}", doc.tipo, doc.numero), err);
                }
            }

            // se actualiza la cantidad en el maestro (base_pro)
            try {
                foreach (var it in doc.itarts.ToList()) {
                    // Only items whose sincfoxc is null move stock, and items holding false are
                    // skipped as well. Setting it to true afterward keeps a later resync from
                    // adding the same quantity again.
                    if (it.sincfoxc == null) {
                        bool esbodeMala = false;
                        if (it.bodegaID == BodeMala || it.bodegaID == BodeNeivaMala) {
                            esbodeMala = true;
                        }
                        // Items in either bad warehouse update only through UpdCantMALA_PRO. The
                        // others add the quantity to warehouse stock via ActualizarCantidadEXI_pro
                        // and to uent_pro via ActualizarCantidadUENTSAL_PRO with esentrada true.
                        if (esbodeMala) {
                            DocDevolVentaFox.UpdCantMALA_PRO(dbComandoVFP, it.articuloID, it.cantidad.Value, it.bodegaID);
                        }
                        else {
                            BrirotixFoxUtil.ActualizarCantidadEXI_pro(dbComandoVFP, it.articuloID, it.bodegaID, it.cantidad.Value, true);
                            ActualizarCantidadUENTSAL_PRO(dbComandoVFP, it.articuloID, it.cantidad.Value, true);
                        }
                        // actualizamos itart con el sincfoxc en 1
                        it.sincfoxc = true;
                    }
                }
            }
            catch (Exception err) {
                throw new ApplicationException("Error actualizando base_pro con entrada de mercancía a la bodega", err);
            }

            // fact_doc carries numexterno only for purchase documents; every other class stores an
            // empty string.
            string nroDevolOriginal = doc.tipodoc.clasedoc == ClasesComprobante.Compras.Codigo ? doc.numexterno : string.Empty;
            // se inserta el nuevo documento
            try {
                string[] a = this.campos_Entrada.Split(',');
                // Turns the column count into one "?" per column. For the 11 bode01 columns, vals
                // becomes "?,?,?,?,?,?,?,?,?,?,?".
                var parametros = new string('?', a.Count()).Select((g) => { return g.ToString(); }).ToArray();
                string vals = string.Join(",", parametros);

                foreach (var it in doc.itarts.ToList()) {
                    DatosMaestrosFox.Getbase_pro(it.articuloID, dbComandoVFP);
                    // Unit cost is the item's total cost divided by its quantity, rounded to two
                    // decimals; for example, vrcostototal 1000 and cantidad 3 give 333.33. A null
                    // quantity becomes 0 here, and the decimal division then throws an exception
                    // that the catch below wraps.
                    decimal costo = decimal.Round( (it.vrcostototal / it.cantidad.GetValueOrDefault(0)) , 2);
                    BrirotixFoxUtil.ActualizarCost_pro(dbComandoVFP, it.articuloID, costo, true);

                    // conceptoID is reassigned per item: "14" for either bad warehouse, "11" for a
                    // transfer between warehouses, and otherwise whatever value it held before
                    // this item.
                    if (it.bodegaID == BodeMala || it.bodegaID == BodeNeivaMala) {
                        conceptoID = "14";
                    }
                    else if ( claseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo )  {
                        conceptoID = "11";
                    }
                    bool esNEIVA = it.bodegaID == BodeNEIVA || it.bodegaID == BodeNeivaMala;
                    dbComandoVFP.CommandText = string.Format("INSERT INTO bode01({0})values({1})", campos_Entrada, vals);
                    dbComandoVFP.Parameters.Clear();
                    // Values are added in campos_Entrada order because OleDb ignores these names
                    // and matches the values to the ? placeholders only by position.
                    dbComandoVFP.Parameters.AddWithValue("documentid", doc.id.ToString());
                    dbComandoVFP.Parameters.AddWithValue("nume_doc", numeroDoc);
                    dbComandoVFP.Parameters.AddWithValue("fact_doc", nroDevolOriginal);
                    dbComandoVFP.Parameters.AddWithValue("codi_pro", it.articuloID);
                    dbComandoVFP.Parameters.AddWithValue("conc_doc", conceptoID);
                    dbComandoVFP.Parameters.AddWithValue("fech_doc", FechaEntrada);
                    dbComandoVFP.Parameters.AddWithValue("prov_doc", codiProvFox);
                    dbComandoVFP.Parameters.AddWithValue("caja_doc", 0);
                    dbComandoVFP.Parameters.AddWithValue("unid_doc", it.cantidad);
                    dbComandoVFP.Parameters.AddWithValue("cost_pro", costo);
                    dbComandoVFP.Parameters.AddWithValue("neiva", esNEIVA);
                    dbComandoVFP.ExecuteNonQuery();
                }
            }
            catch (Exception err) {
                throw new ApplicationException(string.Format("Error insertando registro 'bode01' en foxpro. # {0}-{1}", doc.tipo, doc.numero), err);
            }
            // Both flags are set only on the entity tracked by OC; nothing here saves the context.
            doc.sincfox = true;
            doc.sincronizado = true;
        }


        /// <summary>
        /// Pasa el documento salida a foxpro bode03 [o borra si ya existe]
        /// </summary>
        /// <param name="dbComandoVFP"></param>
        /// <param name="docx"></param>
        public void GenerarOActualizarSalida(OleDbCommand dbComandoVFP, documento docx) {
            // se vuelve a consultar el documento con un nuevo contexto
            documento doc = this.OC.documento.SingleOrDefault(d => d.id == docx.id);
            // As in the entry path, doc is reloaded from OC by docx.id and must exist there.
            string numeroDoc = null;
            var fecha = doc.fecha.Date;
            bool docExiste = false;

            var conceptoID = doc.conceptoID;
            var claseDoc = doc.tipodoc.clasedoc;

            // The document-level concept comes from the document's own warehouse: "14" for either
            // bad warehouse, else "11" for a transfer between warehouses, else the document's own
            // conceptoID.
            if (doc.bodegaID == BodeMala || doc.bodegaID == BodeNeivaMala) {
                conceptoID = "14";
            }
            else if ( claseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)  {
                conceptoID = "11";
            }

            try {
                dbComandoVFP.CommandText = "SELECT nume_doc FROM bode03 WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());
                using (OleDbDataReader drDocFox = dbComandoVFP.ExecuteReader()) {
                    if (drDocFox.Read()) {
                        docExiste = true;
                        numeroDoc = Convert.ToString(drDocFox["nume_doc"]);
                    }
                }
            }
            catch (Exception err) {
                throw new ApplicationException(string.Format("Error consultando campo nume_doc en foxpro bode03 # {0}-{1}", doc.tipo, doc.numero), err);
            }

            if (!docExiste) {
                // Exits always take their number from doc.numero; unlike entries, no counter from
                // numera is used.
                numeroDoc = Convert.ToInt32(doc.numero).ToString();
            }
            else {
                try {
                    dbComandoVFP.Parameters.Clear();
                    // Earlier rows are removed by the nume_doc read above rather than by
                    // documentid, so every bode03 row with that number is deleted whatever its
                    // documentid.
                    dbComandoVFP.CommandText = "DELETE FROM bode03 WHERE nume_doc=?";
                    dbComandoVFP.Parameters.AddWithValue("?nume_doc", numeroDoc);
                    dbComandoVFP.ExecuteNonQuery();
                }
                catch (Exception err) {
                    throw new ApplicationException(string.Format("Error eliminando registro(s) de bode03 en foxpro # {0}-{1}", doc.tipo, doc.numero), err);
                }
            }

            // se actualiza la cantidad en el maestro (base_pro)
            try {
                foreach (var it in doc.itarts.ToList()) {
                    if (it.sincfoxc == null) {
                        // la bodega del itart, la que se debe usar en la tabla base_mov
                        var itbodegaID = it.bodegaID;
                        // For a transfer, stock moves use the document's warehouse in place of the
                        // item's.
                        if (claseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo ) {
                            itbodegaID = doc.bodegaID; // OJO PODRÍA HABER CASO EN QUE EL TRASLADO PUEDE VENIR DE 2 BODEGAS DIFERENTES
                        }

                        var itConceptoID = conceptoID;
                        if (itbodegaID == BodeMala || itbodegaID == BodeNeivaMala) {
                            itConceptoID = "14";
                        }

                        // Concept "14" passes the positive quantity to UpdCantMALA_PRO and the
                        // negated one to ActualizarCantidadEXI_pro. Other concepts subtract from
                        // warehouse stock and add to usal_pro through
                        // ActualizarCantidadUENTSAL_PRO with esentrada false, so cantidadpres 5
                        // gives -5 and +5. These stock moves use cantidadpres, while the bode03
                        // rows below store cantidad.
                        if (itConceptoID == "14") {
                            // se inserta en base_mov negativos porque es una salida
                            DocDevolVentaFox.UpdCantMALA_PRO(dbComandoVFP, it.articuloID, it.cantidadpres * 1, itbodegaID);
                            BrirotixFoxUtil.ActualizarCantidadEXI_pro(dbComandoVFP, it.articuloID, itbodegaID, it.cantidadpres * -1, true);
                        }
                        else {
                            BrirotixFoxUtil.ActualizarCantidadEXI_pro(dbComandoVFP, it.articuloID, itbodegaID, it.cantidadpres * -1, true);
                            ActualizarCantidadUENTSAL_PRO(dbComandoVFP, it.articuloID, it.cantidadpres,false);
                        }
                        // actualizamos itart con el sincfoxc en 1
                        it.sincfoxc = true;
                    }
                }
            }
            catch (Exception err) {
                throw new ApplicationException("Error actualizando base_pro con salida de mercancía de la bodega", err);
            }

            // se inserta el nuevo documento
            try {
                string[] a = this.campos_Salida.Split(',');
                var parametros = new string('?', a.Count()).Select(g => g.ToString()).ToArray();
                string vals = string.Join(",", parametros);

                foreach (var it in doc.itarts.ToList()) {
                    DatosMaestrosFox.Getbase_pro(it.articuloID, dbComandoVFP);
                    // Warehouse and concept follow the same rules as in the stock loop, but here
                    // they are worked out for every item, including items already synced.
                    string bodeitArtUse = it.bodegaID;
                    if ( claseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo ) {
                        bodeitArtUse = doc.bodegaID;
                    }

                    var itConceptoID = conceptoID;
                    if (bodeitArtUse == BodeMala || bodeitArtUse == BodeNeivaMala) {
                        itConceptoID = "14";
                    }
                    bool esNEIVA = bodeitArtUse == BodeNEIVA || bodeitArtUse == BodeNeivaMala;
                    dbComandoVFP.CommandText = string.Format("INSERT INTO bode03({0})values({1})", campos_Salida, vals);
                    dbComandoVFP.Parameters.Clear();
                    dbComandoVFP.Parameters.AddWithValue("documentid", doc.id.ToString());
                    dbComandoVFP.Parameters.AddWithValue("nume_doc", numeroDoc);
                    dbComandoVFP.Parameters.AddWithValue("codi_pro", it.articuloID);
                    dbComandoVFP.Parameters.AddWithValue("conc_doc", itConceptoID);
                    dbComandoVFP.Parameters.AddWithValue("fech_doc", fecha);
                    dbComandoVFP.Parameters.AddWithValue("unid_doc", it.cantidad);
                    // cost_pro stores the item's vrcosto as it is, without the per-unit division
                    // done for entries.
                    dbComandoVFP.Parameters.AddWithValue("cost_pro", it.vrcosto);
                    dbComandoVFP.Parameters.AddWithValue("neiva", esNEIVA);
                    dbComandoVFP.ExecuteNonQuery();
                }
            }
            catch (Exception err) {
                throw new ApplicationException(string.Format("Error insertando registro en 'bode03' en foxpro. # {0}-{1}", doc.tipo, doc.numero), err);
            }
            // Both flags are set only on the entity tracked by OC; nothing here saves the context.
            doc.sincfox = true;
            doc.sincronizado = true;
        }

        /// <summary>
        /// Actualiza la cantidad en el articulo (tabla base_pro)
        /// </summary>
        /// <param name="oComando"></param>
        /// <param name="articuloId"></param>
        /// <param name="cantidad"></param>
        public static void ActualizarCantidadUENTSAL_PRO(OleDbCommand oComando, string articuloId,decimal cantidad, bool esentrada) {
            // Each script line sits in FoxPro [ ] string delimiters joined by +chr(13)+, so
            // EXECSCRIPT receives one statement per line, e.g. "[ SELECT base_pro ] +chr(13)+[
            // artid=?  ] ...".
            const string CHR13 = "+chr(13)+"; // caracter para nueva linea en foxpro
            try {
                // The shared open, LOCATE and RLOCK through BrirotixFoxUtil run before the script.
                // The script then selects base_pro, finds the article again and releases the lock
                // with UNLOCK as its last line.
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "base_pro");
                BrirotixFoxUtil.LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);
                BrirotixFoxUtil.RLOCK(oComando);

                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + CHR13;
                oComando.CommandText += "[ SELECT base_pro ] " + CHR13;
                oComando.CommandText += "[ artid=?  ] " + CHR13;
                oComando.CommandText += "[ cant=? ] " + CHR13;
                oComando.CommandText += "[ LOCATE FOR codi_pro=artid ] " + CHR13;
                // esentrada picks the column: uent_pro for entries and usal_pro for exits. A
                // negative cantidad subtracts, so with uent_pro at 10 and cantidad -3 the result
                // is 7.
                if (esentrada) {
                    oComando.CommandText += "[ REPLACE uent_pro WITH uent_pro+cant IN base_pro ] " + CHR13;
                }
                else {
                    oComando.CommandText += "[ REPLACE usal_pro WITH usal_pro+cant IN base_pro ] " + CHR13;
                }
                oComando.CommandText += "[ UNLOCK IN base_pro ] ";
                oComando.CommandText += " )";

                oComando.Parameters.Clear();
                // The two ? in the script are bound by position: articuloId fills artid first,
                // then cantidad fills cant.
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cant", cantidad);

                oComando.ExecuteNonQuery();
            }
            catch (Exception err) {
                throw new ApplicationException(string.Format("Error afectando uent_pro/usal_pro en tabla base_pro de foxpro. #articulo {0}", articuloId), err);
            }
        }

        public void ValidaExistencias(OleDbCommand oComando, List<itart> listaItarts, tipodoc TipDoc ,  bool esEntrada = false) {
        }


        #region TrasladoEntreBodegas

        public void ValidaExistenciasTrasladoBode(OleDbCommand oComando, List<itart> listaItarts, documento doc, bool esEntrada) {
        }

        #endregion


        /// <summary>
        /// Este metodo es de carácter estático porque al momento de guardar el documento en ERP, en KardexController se debe realizar la anulación en foxpro también
        /// </summary>
        /// <param name="UoW"></param>
        /// <param name="docx"></param>
        public static void AnularEntrada(ERPContext UoW, documento docx) {
            // anulado is read from the caller's instance and copied onto the entity reloaded from
            // UoW, so the change is carried into that context.
            var anulado = docx.anulado;
            // se consulta con el nuevo contexto
            documento doc = UoW.documento.SingleOrDefault(d => d.id == docx.id);
            doc.anulado = anulado;
            // The shared FoxPro connection is opened through ConexionPrisaLix only when ConnFox is
            // still null; otherwise the existing one is reused.
            if (ConexionPrisaLix.ConnFox == null) {
                ConexionPrisaLix.ConectarPrisaLix(UoW);
            }

            OleDbCommand tsql = new OleDbCommand();
            tsql.Connection = ConexionPrisaLix.ConnFox;
            using (OleDbCommand oComando = tsql) {
                // Unlike the instance methods, this one owns its transaction. Every step below
                // commits together; any exception rolls all of them back and is rethrown, and the
                // transaction is disposed either way.
                oComando.Transaction = oComando.Connection.BeginTransaction();
                try {
                string numeroDoc = null;
                bool docExiste = false;

                try {
                    oComando.CommandText = "SELECT nume_doc FROM bode01 WHERE documentid=?";
                    oComando.Parameters.Clear();
                    oComando.Parameters.AddWithValue("?documentid", doc.id.ToString());
                    using (OleDbDataReader drDocFox = oComando.ExecuteReader()) {
                        if (drDocFox.Read()) {
                            docExiste = true;
                            numeroDoc = Convert.ToString(drDocFox["nume_doc"]);
                        }
                    }
                }
                catch (Exception err) {
                    throw new ApplicationException(string.Format("Error consultando campo nume_doc en foxpro # {0}-{1}", doc.tipo, doc.numero), err);
                }

                // The bode01 rows are kept, with their quantities set to 0 instead of being
                // deleted, so the rows and their nume_doc remain.
                if (docExiste) {
                    try {
                        oComando.Parameters.Clear();
                        oComando.CommandText = "UPDATE bode01 SET unid_doc=0 WHERE documentid=?";
                        oComando.Parameters.AddWithValue("?documentid", doc.id.ToString());
                        oComando.ExecuteNonQuery();
                    }
                    catch (Exception err) {
                        throw new ApplicationException(string.Format("Error dejando en cero las cantidades en bode01 en foxpro # {0}-{1}", doc.tipo, doc.numero), err);
                    }

                }

                // se actualiza la cantidad en el maestro
                try {
                    // Reversal covers only items whose sincfoxc is true, meaning an earlier entry
                    // sync applied their quantity, and it runs even when no bode01 rows were
                    // found. Each quantity is negated, so cantidad 4 takes 4 back off the same
                    // totals the entry added to.
                    foreach (var it in doc.itarts.ToList()) {
                        if (it.sincfoxc.GetValueOrDefault(false)) {
                            bool esbodeMala = false;
                            if (it.bodegaID == BodeMala || it.bodegaID == BodeNeivaMala) {
                                esbodeMala = true;
                            }
                            if (esbodeMala) {
                                DocDevolVentaFox.UpdCantMALA_PRO(oComando, it.articuloID, it.cantidad.Value * -1, it.bodegaID);
                            }
                            else {
                                BrirotixFoxUtil.ActualizarCantidadEXI_pro(oComando, it.articuloID, it.bodegaID, it.cantidad.Value * -1, true);
                                ActualizarCantidadUENTSAL_PRO(oComando, it.articuloID, it.cantidad.Value * -1, true);
                            }
                            // actualizamos itart con el sincfoxc en 1
                            it.sincfoxc = true;
                        }
                    }
                }
                catch (Exception err) {
                    throw new ApplicationException("Error actualizando base_pro con entrada de mercancía a la bodega", err);
                }

                // Both flags are set on the UoW entity only; the commit that follows covers only
                // the FoxPro changes.
                doc.sincfox = true;
                doc.sincronizado = true;
                oComando.Transaction.Commit();
                }
                catch {
                    oComando.Transaction.Rollback();
                    throw;
                }
                finally {
                    oComando.Transaction.Dispose();
                }
            }
        }
    }
}
