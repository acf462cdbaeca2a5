/*
 * Copies a sales-return document from the ERP context into FoxPro tables over OleDb.
 * GenerarOActualizarDevolVenta looks up the return in pedi_dev by document id, then deletes and
 * rewrites its prod_dev lines, moves stock for items not yet synced, inserts or updates the
 * pedi_dev header, rewrites the nota06 credit note and, when a sales invoice is related, changes
 * that invoice's nota02 balance. AnularDevolucionVentaFox undoes this inside its own transaction
 * by zeroing the amounts and pushing negated quantities through the same stock helpers, while
 * ReversarSaldodocDevolucionVentaFox only moves the document balance between nota02 and nota06.
 * The static base_pro helpers build EXECSCRIPT text that adds a quantity to one counter column of
 * a product row. All steps share one OleDbCommand, so each resets CommandText and clears
 * Parameters before executing, and the sync flags are set on the entities without saving the
 * context.
 */
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Pritetra.WelneDor.PrisaLix
{
    /// <summary>
    /// Holds the ERP context used to reload documents and resolve client codes; only
    /// GenerarOActualizarDevolVenta and ValidaExistencias need an instance, and the other methods
    /// are static.
    /// </summary>
    public class DocDevolVentaFox
    {
        public DocDevolVentaFox(ERPContext _OC)
        {
            this.OC = _OC;
            // Connects through ConexionPrisaLix when the object is built, before any method runs;
            // AnularDevolucionVentaFox connects on its own only when ConnFox is still null.
            ConexionPrisaLix.ConectarPrisaLix(OC, null);

        }

        public ERPContext OC { get; set; }

        /// <summary>
        /// Built once and cached. The order of this list is the order of the ? placeholders in the
        /// pedi_dev INSERT, and OleDb binds ? parameters by position, so the AddWithValue calls for
        /// the header must follow exactly these 20 columns.
        /// </summary>
        List<string> _campos_pedi_dev;
        private string campos_pedi_dev
        {
            get
            {
                if (_campos_pedi_dev == null)
                {
                    _campos_pedi_dev = new List<string>();

                    _campos_pedi_dev.Add("documentid");
                    _campos_pedi_dev.Add("nume_doc");
                    _campos_pedi_dev.Add("refe_doc");
                    _campos_pedi_dev.Add("conc_doc");
                    _campos_pedi_dev.Add("zona_doc");
                    _campos_pedi_dev.Add("codi_cli");
                    _campos_pedi_dev.Add("nomb_doc");
                    _campos_pedi_dev.Add("nitc_doc");
                    _campos_pedi_dev.Add("dirc_doc");
                    _campos_pedi_dev.Add("pobc_doc");
                    _campos_pedi_dev.Add("fech_doc");
                    _campos_pedi_dev.Add("vlrt_doc");
                    _campos_pedi_dev.Add("ivat_doc");
                    _campos_pedi_dev.Add("ipot_doc");
                    _campos_pedi_dev.Add("grab_doc");
                    _campos_pedi_dev.Add("cost_doc");
                    _campos_pedi_dev.Add("cgra_doc");
                    _campos_pedi_dev.Add("neiva");
                    _campos_pedi_dev.Add("ajusdevo");
                    _campos_pedi_dev.Add("marca");
                }
                // Joined with no spaces, e.g. "documentid,nume_doc,refe_doc,...", so callers can
                // split on ',' to count the placeholders.
                return string.Join(",", _campos_pedi_dev.ToArray());
            }
        }

        /// <summary>
        /// Column list for the 13 prod_dev columns, cached the same way; the per-item INSERT must
        /// add its parameters in this order.
        /// </summary>
        List<string> _campos_prod_dev;
        private string campos_prod_dev
        {
            get
            {
                if (_campos_prod_dev == null)
                {
                    _campos_prod_dev = new List<string>();
                    _campos_prod_dev.Add("nume_doc");
                    _campos_prod_dev.Add("CODI_PRO");
                    _campos_prod_dev.Add("ampl_pro");
                    _campos_prod_dev.Add("nomb_pro");
                    _campos_prod_dev.Add("unxc_pro");
                    _campos_prod_dev.Add("fech_doc");
                    _campos_prod_dev.Add("unid_doc");
                    _campos_prod_dev.Add("vlru_doc");
                    _campos_prod_dev.Add("viva_ped");
                    _campos_prod_dev.Add("vipo_ped");
                    _campos_prod_dev.Add("male_doc");
                    _campos_prod_dev.Add("cost_doc");
                    _campos_prod_dev.Add("neiva");
                }
                return string.Join(",", _campos_prod_dev.ToArray());
            }
        }

        /// <summary>
        /// Reads the counter credito_n from numera, adds one, writes it back and returns the new
        /// value; e.g. a stored 1500 returns 1501 and leaves numera at 1501.
        /// </summary>
        private int ObtenerNuevonumeroDevolucionFox(OleDbCommand tsql2)
        {
            var nuevoCodigo = -1;

            try
            {

                tsql2.CommandText = "SELECT credito_n FROM numera";
                tsql2.Parameters.Clear();
                // If numera has no row, ExecuteScalar returns null, Convert.ToInt32 gives 0 and
                // the result is 1, while the UPDATE then changes no row.
                nuevoCodigo = System.Convert.ToInt32(tsql2.ExecuteScalar()) + 1;

                tsql2.CommandText = "UPDATE numera SET credito_n=? ";
                tsql2.Parameters.Clear();
                tsql2.Parameters.AddWithValue("?credito_n", nuevoCodigo);
                tsql2.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                throw new ApplicationException("Error obteniendo NUEVO numero de consecutivo para Devolucion de foxpro ", e);
            }

            return nuevoCodigo;
        }


        /// <summary>
        /// Pushes one return into FoxPro and can run again for the same document. A second run
        /// finds the pedi_dev row, reuses its nume_doc and rewrites the lines, header and credit
        /// note in place. Stock moves only for items whose sincfoxc is still null.
        /// </summary>
        public void GenerarOActualizarDevolVenta(OleDbCommand dbComandoVFP, documento docx)
        {
            // Reloads the document from OC by the id of the argument, so the navigation properties
            // used below (itarts, docrela1, tercero, ciudad) and the flags set at the end belong
            // to the context's entity; the id has to exist in OC.
            documento doc = OC.documento.SingleOrDefault(d => d.id == docx.id);

            // fact becomes refe_doc: the related invoice number, or kit when no sales invoice is
            // related.
            int fact = 0;
            bool existeDocumento = false;


            decimal vrsubtotal = doc.vrsubtotal;
            decimal vriva = doc.vriva;
            decimal vripocon = doc.vripocon;

            // Causal code of the return, or an empty string when none is set; it is written as
            // conc_doc to pedi_dev and nota06.
            string razonDevolFox = doc.devolcausal != null ? doc.devolcausal.codigo : "";

            // kit is the FoxPro document number (nume_doc) that keys pedi_dev, prod_dev and nota06
            // for this return.
            int kit = 0;
            try
            {
                // A row with this documentid means the return was sent before; its nume_doc is
                // reused so every table stays keyed by the same number. The id is stored in its
                // string form.
                dbComandoVFP.CommandText = "SELECT nume_doc FROM pedi_dev WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());
                using (OleDbDataReader odr1 = dbComandoVFP.ExecuteReader())
                    if (odr1.Read())
                    {
                        existeDocumento = true;
                        kit = System.Convert.ToInt32(odr1["nume_doc"]);
                    }
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error consultando nume_doc en foxpro # {0}-{1}", doc.tipo, doc.numero), e);
            }


            if (existeDocumento == false)
            {
                // First run: the ERP document number becomes the FoxPro number, so numero has to
                // convert to an int. This conversion sits outside any try block, so a failure here
                // is not wrapped like the other errors.
                kit = System.Convert.ToInt32(doc.numero);
            }
            else
            {
                try
                {
                    dbComandoVFP.Parameters.Clear();
                    // Rerun: the old product lines are dropped so that the insert loop can rewrite
                    // every line from the current items. Without this, the row-count check after
                    // the loop would find the old rows plus the new ones.
                    dbComandoVFP.CommandText = "DELETE FROM prod_dev WHERE nume_doc=?";
                    dbComandoVFP.Parameters.AddWithValue("?nume_doc", kit);
                    dbComandoVFP.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new ApplicationException(string.Format("Error eliminando registro(s) de prod_dev en foxpro # {0}-{1}", doc.tipo, doc.numero), e);
                }
            }



            try
            {
                // refe_doc points at the related invoice only when docrela1 is of the
                // sales-invoice class; e.g. related invoice 870 with kit 1234 gives fact 870, and
                // no relation gives fact 1234. Equal fact and kit later mean there is no invoice
                // to credit.
                if (doc.docrela1ID != null && doc.docrela1.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                    fact = System.Convert.ToInt32(doc.docrela1.numero);
                else
                    fact = kit;
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error consultando factura o documento relacionado con la factura en foxpro # {0}-{1}", doc.tipo, doc.numero), e);
            }

            // Running totals over the items: the cost of all lines and the cost of lines with IVA,
            // written as cost_doc and cgra_doc.
            decimal costo = 0;
            decimal vgravado = 0;


            //Actualizando existencias foxpro por items del pedido
            try
            {
                // Each processed item is flagged true, so reruns skip items already applied, and
                // the cancel path reverses only items that carry the flag.
                foreach (itart itart in doc.itarts.ToList())
                {
                    if (itart.sincfoxc == null) //en FOXPRO significa que modificó existencia!
                    {
                        bool sumarEnMaleta = false;

                        // Items in either Mala warehouse also feed the umal_pro or maln_pro
                        // counter through UpdCantMALA_PRO.
                        if (itart.bodegaID == DocNotainvFox.BodeMala || itart.bodegaID == DocNotainvFox.BodeNeivaMala)
                            sumarEnMaleta = true;

                        // Passes cantidadpres as a positive quantity; AnularDevolucionVentaFox
                        // calls these same three updates with the negated quantity.
                        BrirotixFoxUtil.ActualizarCantidadEXI_proConDevoluciones(dbComandoVFP, itart.articuloID, itart.bodegaID, itart.cantidadpres, true);

                        updCantUDEV_PRO(dbComandoVFP, itart.articuloID, itart.cantidadpres, itart.bodegaID);
                        if (sumarEnMaleta)
                            DocDevolVentaFox.UpdCantMALA_PRO(dbComandoVFP, itart.articuloID, itart.cantidadpres, itart.bodegaID);

                        // Set on the context entity only; this is what stops the stock from being
                        // moved twice on a later run.
                        itart.sincfoxc = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error haciendo devolución de mercancía a la bodega", e);
            }


            try
            {
                // Builds one ? per column; e.g. new string('?', 3) gives "???", and splitting it
                // into characters and joining them gives "?,?,?". Here there are 13 columns, so
                // there are 13 marks.
                string[] ss = campos_prod_dev.Split(',');
                string[] prm = new string('?', ss.Count()).Select(g => g.ToString()).ToArray();
                string strprm = String.Join(",", prm);

                foreach (itart it in doc.itarts.ToList())
                {
                    // Master data is read through the same command, so both reads must finish
                    // before CommandText and Parameters are set for the insert below.
                    maes_pro maes_pro = DatosMaestrosFox.GetMaes_pro(it.articuloID, dbComandoVFP);
                    base_pro base_pro = DatosMaestrosFox.Getbase_pro(it.articuloID, dbComandoVFP);

                    bool male_doc = false;
                    if (it.bodegaID == DocNotainvFox.BodeMala || it.bodegaID == DocNotainvFox.BodeNeivaMala)
                        male_doc = true;

                    // male_doc marks either Mala warehouse and neiva marks either Neiva warehouse,
                    // so BodeNeivaMala sets both.
                    bool neiva = (it.bodegaID == DocNotainvFox.BodeNEIVA || it.bodegaID == DocNotainvFox.BodeNeivaMala);

                    dbComandoVFP.CommandText = String.Format("INSERT INTO prod_dev({0})values({1})", campos_prod_dev, strprm);

                    dbComandoVFP.Parameters.Clear();
                    // The parameter names are labels only; OleDb matches them to the ? marks by
                    // position, so this order must equal campos_prod_dev.
                    dbComandoVFP.Parameters.AddWithValue("nume_doc", kit);
                    dbComandoVFP.Parameters.AddWithValue("CODI_PRO", it.articuloID);
                    dbComandoVFP.Parameters.AddWithValue("ampl_pro", maes_pro.ampl_pro);
                    dbComandoVFP.Parameters.AddWithValue("nomb_pro", it.articulo.detalle + " " + maes_pro.bar2_pro);
                    dbComandoVFP.Parameters.AddWithValue("unxc_pro", maes_pro.UNXC_PRO);
                    dbComandoVFP.Parameters.AddWithValue("fech_doc", doc.fecha);
                    dbComandoVFP.Parameters.AddWithValue("unid_doc", it.cantidadpres);
                    dbComandoVFP.Parameters.AddWithValue("vlru_doc", it.vrunit);
                    // Records the IVA rate piva, or 0 when the line has no IVA value and is not
                    // flagged especial; a special line with zero IVA still records its rate.
                    dbComandoVFP.Parameters.AddWithValue("viva_ped", (it.vriva == 0 && !it.especial.GetValueOrDefault(false)) ? 0 : it.piva);
                    dbComandoVFP.Parameters.AddWithValue("vipo_ped", it.vricouni);
                    // Written as "1" or an empty string, while neiva below is sent as a boolean.
                    dbComandoVFP.Parameters.AddWithValue("male_doc", male_doc ? "1" : "");
                    dbComandoVFP.Parameters.AddWithValue("cost_doc", base_pro.cost_pro);
                    dbComandoVFP.Parameters.AddWithValue("neiva", neiva);

                    dbComandoVFP.ExecuteNonQuery();

                    // Each line is rounded before it is summed; e.g. a cost_pro of 2500.333 times
                    // 2 units is 5000.666, which adds 5000.67.
                    costo += decimal.Round(base_pro.cost_pro * it.cantidadpres, 2);

                    // Only lines with a non-zero IVA value add to the taxed cost.
                    if (it.vriva != 0)
                        vgravado += decimal.Round(base_pro.cost_pro * it.cantidadpres, 2);
                }

                // Checks that prod_dev now holds exactly one row per item; e.g. 5 rows for 4 items
                // raises the error, which the catch below wraps again with the document number.
                dbComandoVFP.CommandText = "SELECT COUNT(*) FROM prod_dev WHERE nume_doc=? ";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?nume_doc", kit);

                if (System.Convert.ToInt32(dbComandoVFP.ExecuteScalar()) != doc.itarts.Count)
                    throw new ApplicationException("Error grave. Al parecer se duplicaron los productos del documento. Informe de inmediato. 3001234567");
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error insertando datos en 'prod_dev' en foxpro. # {0}-{1}", doc.tipo, doc.numero), e);
            }

            // Client code resolved from the third party and the seller; the code "00003" is
            // treated apart when the invoice balance is credited.
            var codTerceroFox = BrirotixFoxUtil.GetCodigoTerceroFox(this.OC, doc.terceroID1, doc.vendedorID);


            if (existeDocumento == false)
            {
                try
                {
                    // The header's neiva flag follows the warehouse of the first item only; with
                    // no items the warehouse is empty and the flag is false.
                    string bodega = doc.itarts.Any() ? doc.itarts.ToList().First().bodegaID : "";

                    string[] ss = campos_pedi_dev.Split(',');
                    string[] prm = new string('?', ss.Count()).Select(g => g.ToString()).ToArray();
                    string strprm = String.Join(",", prm);

                    // Uses 20 placeholders, filled in the order of campos_pedi_dev by the
                    // parameters below.
                    dbComandoVFP.CommandText = String.Format("INSERT INTO pedi_dev({0})values({1})", campos_pedi_dev, strprm);
                    dbComandoVFP.Parameters.Clear();
                    dbComandoVFP.Parameters.AddWithValue("documentid", doc.id.ToString());
                    dbComandoVFP.Parameters.AddWithValue("nume_doc", kit);
                    dbComandoVFP.Parameters.AddWithValue("refe_doc", fact);
                    dbComandoVFP.Parameters.AddWithValue("conc_doc", razonDevolFox);

                    dbComandoVFP.Parameters.AddWithValue("zona_doc", doc.vendedorID);
                    dbComandoVFP.Parameters.AddWithValue("codi_cli", codTerceroFox);

                    // Reads name, code and address from tercero, so the document needs a third
                    // party.
                    dbComandoVFP.Parameters.AddWithValue("nomb_doc", doc.tercero.nombrecompleto);
                    dbComandoVFP.Parameters.AddWithValue("nitc_doc", doc.tercero.codigo);

                    dbComandoVFP.Parameters.AddWithValue("dirc_doc", doc.tercero.direccion);
                    // City name from the document, else from the third party, else an empty
                    // string.
                    dbComandoVFP.Parameters.AddWithValue("pobc_doc", doc.ciudad != null ? doc.ciudad.nombre : doc.tercero.ciudad != null ? doc.tercero.ciudad.nombre : "");

                    dbComandoVFP.Parameters.AddWithValue("fech_doc", doc.fecha);
                    dbComandoVFP.Parameters.AddWithValue("vlrt_doc", vrsubtotal);
                    dbComandoVFP.Parameters.AddWithValue("ivat_doc", vriva);
                    dbComandoVFP.Parameters.AddWithValue("ipot_doc", vripocon);
                    dbComandoVFP.Parameters.AddWithValue("grab_doc", doc.vrgravado);
                    dbComandoVFP.Parameters.AddWithValue("cost_doc", costo);
                    dbComandoVFP.Parameters.AddWithValue("cgra_doc", vgravado);
                    dbComandoVFP.Parameters.AddWithValue("neiva", (bodega == DocNotainvFox.BodeNEIVA || bodega == DocNotainvFox.BodeNeivaMala));
                    // numexterno is converted to an int and 0 is used when it is empty; a value
                    // that can't be converted throws and is wrapped by the catch below.
                    dbComandoVFP.Parameters.AddWithValue("ajusdevo", !string.IsNullOrEmpty(doc.numexterno) ? Convert.ToInt32(doc.numexterno) : 0);


                    dbComandoVFP.Parameters.AddWithValue("marca", "1");

                    dbComandoVFP.ExecuteNonQuery();

                }
                catch (Exception e)
                {
                    throw new ApplicationException(string.Format("Error insertando registro 'pedi_dev' en foxpro. # {0}-{1}", doc.tipo, doc.numero), e);
                }
            }
            else
            {
                try
                {
                    // Rerun path: documentid, client, name and address keep their first values,
                    // and only the amounts, date, invoice reference and causal are refreshed.
                    dbComandoVFP.CommandText = @"UPDATE pedi_dev SET refe_doc=?,  vlrt_doc=?, ivat_doc=?, ipot_doc=?, cost_doc=?, cgra_doc=?, grab_doc=?, fech_doc=?, conc_doc=?  WHERE nume_doc=? ";
                    dbComandoVFP.Parameters.Clear();
                    // OleDb binds these by position, so only their order matters: nine values for
                    // the SET list, then kit last for the WHERE.
                    dbComandoVFP.Parameters.AddWithValue("?refe_doc", fact);
                    dbComandoVFP.Parameters.AddWithValue("?vlrt_ped", vrsubtotal);
                    dbComandoVFP.Parameters.AddWithValue("?ivat_ped", vriva);
                    dbComandoVFP.Parameters.AddWithValue("?ipot_ped", vripocon);
                    dbComandoVFP.Parameters.AddWithValue("?cost_ped", costo);
                    dbComandoVFP.Parameters.AddWithValue("?cgra_ped", vgravado);
                    dbComandoVFP.Parameters.AddWithValue("?grab_ped", doc.vrgravado);
                    dbComandoVFP.Parameters.AddWithValue("?fech_doc", doc.fecha);
                    dbComandoVFP.Parameters.AddWithValue("?conc_doc", razonDevolFox);

                    dbComandoVFP.Parameters.AddWithValue("?nume_ped", kit);

                    dbComandoVFP.ExecuteNonQuery();

                }
                catch (Exception e)
                {
                    throw new ApplicationException(string.Format("Error actualizando registro en 'pedi_dev' foxpro. # {0}-{1}", doc.tipo, doc.numero), e);
                }
            }


            //Agregar en nota06
            try
            {

                // nota06 is deleted and reinserted rather than updated, so a rerun leaves one
                // credit-note row for kit with fresh values.
                dbComandoVFP.CommandText = "DELETE FROM nota06 WHERE nume_doc=?";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?nume_doc", kit);
                dbComandoVFP.ExecuteNonQuery();

                dbComandoVFP.CommandText = "INSERT INTO nota06(nume_doc,Refe_doc,conc_doc,codi_cli,fech_doc,valo_doc,sald_doc,modifica)" +
                                                                 "VALUES(?,?,?,?,?,?,?,?)";
                dbComandoVFP.Parameters.Clear();
                dbComandoVFP.Parameters.AddWithValue("?nume_doc", kit);
                dbComandoVFP.Parameters.AddWithValue("?Refe_doc", fact);
                dbComandoVFP.Parameters.AddWithValue("?conc_doc", razonDevolFox);
                dbComandoVFP.Parameters.AddWithValue("?codi_cli", codTerceroFox);

                // Only the date part is stored here, while modifica below records the current
                // local date and time.
                dbComandoVFP.Parameters.AddWithValue("?fech_doc", doc.fecha.Date);
                dbComandoVFP.Parameters.AddWithValue("?valo_doc", doc.vrtotal);
                // The credit note keeps an open balance only when the return has no related
                // invoice (fact equals kit) or the client code is "00003". In every other case its
                // value is applied to the invoice below.
                dbComandoVFP.Parameters.AddWithValue("?sald_doc", fact == kit || codTerceroFox == "00003" ? doc.vrtotal : 0);
                dbComandoVFP.Parameters.AddWithValue("?modifica", DateTime.Now);
                dbComandoVFP.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error insertando información en nota06, para devolución en venta en foxpro. # {0}-{1}", doc.tipo, doc.numero), e);
            }


            // Credits the invoice: the nota02 balance becomes balance + vrsaldo − vrtotal; e.g.
            // 500000 with vrsaldo 20000 and total 120000 becomes 400000.
            if (fact != kit && codTerceroFox != "00003")
            {
                try
                {
                    dbComandoVFP.Parameters.Clear();
                    dbComandoVFP.CommandText = "UPDATE nota02 SET sald_doc=(sald_doc+?)-? WHERE refe_doc=?";
                    dbComandoVFP.Parameters.AddWithValue("?vranterior", doc.vrsaldo.GetValueOrDefault(0));
                    dbComandoVFP.Parameters.AddWithValue("?sald_doc", doc.vrtotal);
                    dbComandoVFP.Parameters.AddWithValue("?Refe_doc", fact);
                    dbComandoVFP.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new ApplicationException(string.Format("Error actualizando información en nota02, para devolución en venta en foxpro. # {0}-{1}", doc.tipo, doc.numero), e);
                }
            }

            // Flags are set on the context entity only; they are saved with the context, not here.
            doc.sincfox = true;
            doc.sincronizado = true;

            return;
        }


        /// <summary>
        /// Adds cantidad to udev_pro in the article's base_pro row by sending a FoxPro script
        /// through EXECSCRIPT. The three BrirotixFoxUtil calls on the same command run before the
        /// script, and the script itself ends with UNLOCK IN base_pro.
        /// </summary>
        public static void updCantUDEV_PRO(OleDbCommand oComando, string articuloId, decimal cantidad, string bodegaID)
        {
            // Each bracketed part is a FoxPro string literal, and sep joins them with carriage
            // returns, e.g. [ SELECT base_pro ] +chr(13)+ [ artid=? ], so the script reaches
            // FoxPro as separate lines.
            string sep = "+chr(13)+";

            try
            {

                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "base_pro");
                BrirotixFoxUtil.LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);
                BrirotixFoxUtil.RLOCK(oComando);

                bool neiva = bodegaID == DocNotainvFox.BodeNEIVA;

                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText = oComando.CommandText + "[  ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ SELECT base_pro ] " + sep;
                // The two ? inside the script text are OleDb placeholders, filled by position:
                // first the article id, then the quantity.
                oComando.CommandText = oComando.CommandText + "[ artid=?  ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ cant=? ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ LOCATE FOR codi_pro=artid ] " + sep;
                if (!neiva)
                    oComando.CommandText = oComando.CommandText + "[ REPLACE udev_pro WITH udev_pro+cant IN base_pro ] " + sep;
                else
                    oComando.CommandText = oComando.CommandText + "[ REPLACE udev_pro WITH udev_pro+cant IN base_pro ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ UNLOCK IN base_pro ] ";

                oComando.CommandText = oComando.CommandText + " )";

                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cant", cantidad);
                // A negative cantidad, as passed by AnularDevolucionVentaFox, lowers the counter
                // by that amount.
                oComando.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error afectando udev_pro en tabla de foxpro. #articulo {0}", articuloId), e);
            }
        }

        /// <summary>
        /// Builds the same script as updCantUDEV_PRO but adds to umal_pro, or to maln_pro when the
        /// warehouse is BodeNeivaMala; any other warehouse, including BodeMala, goes to umal_pro.
        /// </summary>
        public static void UpdCantMALA_PRO(OleDbCommand oComando, string articuloId, decimal cantidad, string bodegaID)
        {
            string sep = "+chr(13)+";

            try
            {
                BrirotixFoxUtil.ABRIRTABLACOMPARTIDA(oComando, "base_pro");
                BrirotixFoxUtil.LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);
                BrirotixFoxUtil.RLOCK(oComando);

                bool neiva = bodegaID == DocNotainvFox.BodeNeivaMala;

                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText = oComando.CommandText + "[  ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ SELECT base_pro ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ artid=?  ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ cant=? ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ LOCATE FOR codi_pro=artid ] " + sep;
                if (!neiva)
                    oComando.CommandText = oComando.CommandText + "[ REPLACE umal_pro WITH umal_pro+cant IN base_pro ] " + sep;
                else
                    oComando.CommandText = oComando.CommandText + "[ REPLACE maln_pro WITH maln_pro+cant IN base_pro ] " + sep;

                oComando.CommandText = oComando.CommandText + "[ UNLOCK IN base_pro ] ";

                oComando.CommandText = oComando.CommandText + " )";
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cant", cantidad);
                oComando.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error afectando umal_pro en tabla de foxpro. #articulo {0}", articuloId), e);
            }
        }

        /// <summary>
        /// Cancels a synced return. On its own transaction it zeroes the amounts in pedi_dev,
        /// prod_dev and nota06 while keeping the rows, gives the total back to the invoice balance,
        /// and reverses stock for flagged items. Only the final Commit keeps the changes; an
        /// exception disposes the transaction uncommitted, which rolls it back.
        /// </summary>
        public static void AnularDevolucionVentaFox(ERPContext OC, documento doc)
        {

            // A document that was never synced has nothing in FoxPro to undo.
            if (doc.sincronizado == false) return;

            if (ConexionPrisaLix.ConnFox == null)
                ConexionPrisaLix.ConectarPrisaLix(OC, null);

            var codTerceroFox = BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.vendedorID);

            using (var fcnn = new OleDbCommand() { Connection = ConexionPrisaLix.ConnFox })
            using (fcnn.Transaction = fcnn.Connection.BeginTransaction())
            {

                //Sincronizacion de devoluciones
                int kit = -1;
                int fact = -1;
                fcnn.Parameters.Clear();
                fcnn.CommandText = "SELECT nume_doc FROM pedi_dev WHERE documentid=?";
                fcnn.Parameters.Clear();
                fcnn.Parameters.AddWithValue("?documentid", doc.id.ToString());
                var res = fcnn.ExecuteScalar();
                // A missing pedi_dev row is an error here, while
                // ReversarSaldodocDevolucionVentaFox simply returns in that case.
                if (res == null)
                    throw new ApplicationException(string.Format("No se encontró el documento equivalente en foxpro para anularlo. {0}-{1}", doc.tipo, doc.numero));
                else
                    kit = Convert.ToInt32(res);


                try
                {
                    if (doc.docrela1ID != null && doc.docrela1.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                        fact = int.Parse(doc.docrela1.numero);
                    else
                        fact = kit;
                }
                catch (Exception e)
                {
                    throw new ApplicationException(string.Format("Error consultando factura o documento relacionado con la factura en foxpro # {0}-{1}", doc.tipo, doc.numero), e);
                }

                //Actualizando pedi_dev en foxpro
                fcnn.Parameters.Clear();
                fcnn.CommandText = "UPDATE pedi_dev SET vlrt_doc=0, ivat_doc=0, ipot_doc=0, cost_doc=0, cgra_doc=0, grab_doc=0 WHERE nume_doc=? ";
                fcnn.Parameters.AddWithValue("?nume_doc", kit);
                fcnn.ExecuteNonQuery();

                //Actualizando prod_dev en foxpro
                fcnn.CommandText = "UPDATE prod_dev SET unid_doc=0, vlru_doc=0, viva_ped=0, vipo_ped=0, cost_doc=0 WHERE nume_doc=?";
                fcnn.Parameters.Clear();
                fcnn.Parameters.AddWithValue("?nume_doc", kit);
                fcnn.ExecuteNonQuery();


                //Actualizando Nota02 en foxpro
                if (fact != kit && codTerceroFox != "00003")
                {
                    // Adds the full total back to the invoice balance, undoing the subtraction of
                    // vrtotal made at sync; e.g. 400000 + 120000 gives 520000. It is skipped under
                    // the same conditions as at sync: no related invoice, or client code 00003.
                    fcnn.CommandText = "UPDATE nota02 SET sald_doc=sald_doc+? WHERE refe_doc=?";
                    fcnn.Parameters.Clear();
                    fcnn.Parameters.AddWithValue("?sald_doc", doc.vrtotal);
                    fcnn.Parameters.AddWithValue("?refe_doc", fact);
                    fcnn.ExecuteNonQuery();
                }


                //Actualizando nota06 en foxpro
                fcnn.CommandText = "UPDATE nota06 SET sald_doc=0, valo_doc=0 WHERE nume_doc=?";
                fcnn.Parameters.Clear();
                fcnn.Parameters.AddWithValue("?nume_doc", kit);
                fcnn.ExecuteNonQuery();


                //Sincronizando EXISTENCIAS.
                foreach (var it in doc.itarts.ToList())
                {
                    // Only items that the sync flagged are reversed, and the flag is cleared, so a
                    // later sync moves their stock again.
                    if (it.sincfoxc != null)
                    {
                        // Uses cantidad negated, e.g. 6 units become -6, and cantidad must have a
                        // value, because .Value throws when it is null.
                        BrirotixFoxUtil.ActualizarCantidadEXI_proConDevoluciones(fcnn, it.articuloID, it.bodegaID, it.cantidad.Value * -1, true);
                        updCantUDEV_PRO(fcnn, it.articuloID, it.cantidad.Value * -1, it.bodegaID);
                        if (it.bodegaID == DocNotainvFox.BodeMala || it.bodegaID == DocNotainvFox.BodeNeivaMala)
                            UpdCantMALA_PRO(fcnn, it.articuloID, it.cantidad.Value * -1, it.bodegaID);

                        //Borra el campo indicador de sincronización con foxpro.

                        it.sincfoxc = null;
                    }
                }

                fcnn.Transaction.Commit();
            }
        }

        /// <summary>
        /// Moves the document balance vrsaldo from the credit note back to the invoice. e.g. with
        /// vrsaldo 50000, nota02 gains 50000 and nota06 loses 50000. It runs on the caller's
        /// command with no transaction of its own, and it does nothing when no pedi_dev row exists.
        /// </summary>
        public static void ReversarSaldodocDevolucionVentaFox(OleDbCommand ocomando, ERPContext OC, documento doc)
        {
            if (doc.sincronizado == false) return;

            //Sincronizacion de devoluciones
            int kit = -1;
            int fact = -1;
            ocomando.CommandText = "SELECT nume_doc FROM pedi_dev WHERE documentid=?";
            ocomando.Parameters.Clear();
            ocomando.Parameters.AddWithValue("?documentid", doc.id.ToString());

            var res = ocomando.ExecuteScalar();
            if (res == null)
                return;
            else
                kit = Convert.ToInt32(res);

            bool valorDocParaSaldoDocIndependiente = false;
            try
            {
                if (doc.docrela1ID != null && doc.docrela1.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                    fact = int.Parse(doc.docrela1.numero);
                else
                {
                    fact = kit;
                    // With no related sales invoice, the balance lives only in nota06, so nota02
                    // is left untouched.
                    valorDocParaSaldoDocIndependiente = true;
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error consultando factura o documento relacionado con la factura en foxpro # {0}-{1}", doc.tipo, doc.numero), e);
            }

            var vrsaldoDocReverso = default(decimal);
            // A null vrsaldo becomes 0, so both updates add nothing.
            if (doc.vrsaldo != null) vrsaldoDocReverso = doc.vrsaldo.Value;

            //Actualizando Nota02 en foxpro
            if (valorDocParaSaldoDocIndependiente == false)
            {
                ocomando.CommandText = "UPDATE nota02 SET sald_doc=sald_doc+? WHERE refe_doc=?";
                ocomando.Parameters.Clear();
                ocomando.Parameters.AddWithValue("?sald_doc", vrsaldoDocReverso);
                ocomando.Parameters.AddWithValue("?refe_doc", fact);
                ocomando.ExecuteNonQuery();
            }

            //Actualizando nota06 en foxpro
            ocomando.CommandText = "UPDATE nota06 SET sald_doc=sald_doc+? WHERE nume_doc=?";
            ocomando.Parameters.Clear();
            ocomando.Parameters.AddWithValue("?sald_doc", vrsaldoDocReverso * -1);
            ocomando.Parameters.AddWithValue("?nume_doc", kit);
            ocomando.ExecuteNonQuery();
        }


        public void ValidaExistencias(OleDbCommand oComando, List<itart> listaItarts, tipodoc TipDoc)
        {

        }


        /// <summary>
        /// Adds cantidad to uexi_pro, or to neiva_pro for either Neiva warehouse, with the same
        /// EXECSCRIPT layout. Unlike the two helpers above, it does not call the open, locate and
        /// lock helpers first, and its script ends with an empty line instead of UNLOCK.
        /// </summary>
        public static void UpdCantExi_pro(OleDbCommand oComando, string articuloId, decimal cantidad, string bodegaID)
        {
            string sep = "+chr(13)+";
            try
            {
                bool neiva = bodegaID == DocNotainvFox.BodeNEIVA || bodegaID == DocNotainvFox.BodeNeivaMala;

                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText = oComando.CommandText + "[  ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ SELECT base_pro ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ artid=?  ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ cant=? ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ LOCATE FOR codi_pro=artid ] " + sep;
                if (!neiva)
                    oComando.CommandText = oComando.CommandText + "[ REPLACE uexi_pro WITH uexi_pro+cant IN base_pro ] " + sep;
                else
                    oComando.CommandText = oComando.CommandText + "[ REPLACE neiva_pro WITH neiva_pro+cant IN base_pro ] " + sep;
                oComando.CommandText = oComando.CommandText + "[ ] ";

                oComando.CommandText = oComando.CommandText + " )";

                // Binding is by position: the first value fills artid and the second fills cant,
                // whatever names are given here.
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cantidad", cantidad);
                oComando.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Error afectando campo uexi_pro en foxpro DEVOLUCION en venta. #articulo {0}", articuloId), e);
            }
        }

    }
}
