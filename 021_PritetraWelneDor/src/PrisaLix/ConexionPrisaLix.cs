/*
 * Reads and writes a FoxPro database through the vfpoledb OLE DB provider, next to the ERPContext
 * entity model. ConexionPrisaLix keeps one static connection and data source that the other
 * classes depend on. DocActaFox opens that connection in its constructor, and cheque.Cheques opens
 * it when it was never created, then copies its connection string into a separate connection.
 * DatosMaestrosFox and DocActaFox open nothing themselves: they take an OleDbCommand from the
 * caller, and before each query they clear its parameters and overwrite its text. A lookup that
 * finds no row throws ApplicationException, and connection and acta errors are wrapped the same
 * way, keeping the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using ERP.Entities;
using ERP.DAL.Core;
using Fennetix.Common.Core;

namespace Pritetra.WelneDor.PrisaLix
{
    public class ConexionPrisaLix
    {
        /// <summary>
        /// Static, so every caller in the process shares one connection object; later calls see
        /// whatever the last ConectarPrisaLix call left here.
        /// </summary>
        public static OleDbConnection ConnFox { get; set; }
        /// <summary>
        /// Remembers the chosen data source between calls, so a later call without cadconex reuses
        /// it instead of reading empresa again.
        /// </summary>
        private static string strDataSourceFox { get; set; }

        /// <summary>
        /// Returns at once while the shared connection is open. Otherwise it picks a data source
        /// and replaces ConnFox with a newly opened connection. Example: a first call with no
        /// cadconex reads servidorsas2 from empresa; a later call made after the connection closed
        /// reuses that stored value.
        /// </summary>
        public static void ConectarPrisaLix(ERPContext OC, string cadconex = null)
        {
            if (ConnFox != null && ConnFox.State == ConnectionState.Open)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(strDataSourceFox) & string.IsNullOrEmpty(cadconex))
            {
                // SingleOrDefault throws when empresa has more than one row and yields null when
                // it has none.
                strDataSourceFox = OC.empresa.Select(emp => emp.servidorsas2).SingleOrDefault();
            }
            else
            {
                // Any supplied cadconex replaces the stored source, even when one was already set;
                // an empty cadconex with a stored source also lands here and keeps the stored source.
                if (!string.IsNullOrEmpty(cadconex))
                {
                    strDataSourceFox = cadconex;
                }
            }
            // Replaces any earlier ConnFox, including one that was created but is now closed.
            ConnFox = new OleDbConnection
            {
                ConnectionString = String.Format("Provider=vfpoledb.1;Data Source={0};Collating Sequence=machine; Exclusive=false; NULL=OFF;", strDataSourceFox)
            };
            // Open failures are rethrown as ApplicationException with the provider error kept as
            // InnerException.
            try
            {
                ConnFox.Open();
            }
            catch (Exception Exc)
            {
                throw new ApplicationException("Error intentando establecer conexión con base de datos FoxPro", Exc);
            }
        }
    }

    public class DatosMaestrosFox {
        /// <summary>
        /// Reads the product's maes_pro row and then its house order, both through the caller's
        /// command, which must already be on an open FoxPro connection.
        /// </summary>
        public static maes_pro GetMaes_pro(string articuloId, OleDbCommand tsql2)
        {
            maes_pro mp = new maes_pro();
            // Concatenated between the script lines so that each FoxPro statement in the
            // EXECSCRIPT text ends with a carriage return.
            string CHR13 = "+chr(13)+";
            tsql2.CommandText = @"SELECT ampl_pro, UNXC_PRO, gram_PRO, UNID_PRO, bar2_pro FROM maes_pro WHERE codi_pro=? ";
            tsql2.Parameters.Clear();
            // OLE DB binds ? markers by position, not by name, so the parameter name is only a
            // label.
            tsql2.Parameters.AddWithValue("?artid", articuloId);

            // The using block closes the reader before the same command is reused for the scalar
            // query below.
            using (OleDbDataReader dr = tsql2.ExecuteReader())
            {
                if (dr.Read())
                {
                    mp.ampl_pro = Convert.ToString(dr["ampl_pro"]);
                    mp.UNXC_PRO = Convert.ToString(dr["UNXC_PRO"]);
                    mp.gram_pro = Convert.ToDecimal(dr["gram_PRO"]);
                    mp.unid_pro = Convert.ToString(dr["UNID_PRO"]);
                    // Only bar2_pro is trimmed; the other strings keep any padding FoxPro stores
                    // in fixed-width character fields.
                    mp.bar2_pro = dr["bar2_pro"].ToString().Trim();
                }
                else
                {
                    // A missing product stops the method before the house-order lookup runs.
                    throw new ApplicationException(string.Format("No se encontró el código de producto '{0}' en la tabla maes_pro", articuloId));
                }
            }

            #region coloca orden casa
            tsql2.Parameters.Clear();
            // Builds one EXECSCRIPT call. Its script opens casas if it is not already in use,
            // seeks the parameter in the CODI_CASA tag, and returns orden_casa left-padded to two
            // characters with '0'. For example, an orden_casa of 5 comes back as "05".
            tsql2.CommandText = @"EXECSCRIPT(";
            tsql2.CommandText += @"[ IF NOT USED('casas') THEN ] " + CHR13;
            tsql2.CommandText += @"[      USE casas IN 0 ] " + CHR13;
            tsql2.CommandText += @"[ ENDIF ] " + CHR13;
            tsql2.CommandText += @"[ xampl_pro=? ] " + CHR13;
            tsql2.CommandText += @"[ =SEEK(xampl_pro,'casas','CODI_CASA') ] " + CHR13;
            tsql2.CommandText += @"[ RETURN PADL(casas.orden_casa,2,'0') ] ";
            tsql2.CommandText += @" ) ";
            // The single ? inside the script takes the result of Left(2) on ampl_pro.
            tsql2.Parameters.AddWithValue("?ampl_pro", mp.ampl_pro.Left(2));            
            // Convert.ToString turns a null scalar into an empty string rather than throwing.
            mp.orden_pro = Convert.ToString(tsql2.ExecuteScalar());
            #endregion coloca orden casa
            return mp;
        }

        /// <summary>
        /// Follows the same pattern as GetMaes_pro: one parameterized select on base_pro by product
        /// code, four decimals copied, and ApplicationException when the code has no row.
        /// </summary>
        public static base_pro Getbase_pro(string articuloId, OleDbCommand tsql2)
        {
            base_pro bp = new base_pro();
            tsql2.CommandText = @"SELECT vlr2_pro,vlrb_pro,cost_pro,cosp_pro FROM base_pro WHERE codi_pro=? ";
            tsql2.Parameters.Clear();
            tsql2.Parameters.AddWithValue("?artid", articuloId);

            using (OleDbDataReader dr = tsql2.ExecuteReader())
            {
                if (dr.Read())
                {
                    bp.vlr2_pro = Convert.ToDecimal(dr["vlr2_pro"]);
                    bp.vlrb_pro = Convert.ToDecimal(dr["vlrb_pro"]);
                    bp.cost_pro = Convert.ToDecimal(dr["cost_pro"]);
                    bp.cosp_pro = Convert.ToDecimal(dr["cosp_pro"]);
                }
                else
                {
                    throw new ApplicationException(string.Format("No se encontró el código de producto '{0}' en la tabla base_pro", articuloId));
                }
            }

            return bp;
        }
    }

    #region Tablas fox
    /// <summary>
    /// Holds the maes_pro columns read above plus orden_pro, which is not read from maes_pro but is
    /// the two-character value returned by the casas script.
    /// </summary>
    public class maes_pro
    {
        public string ampl_pro { get; set; }
        public string UNXC_PRO { get; set; }
        public decimal gram_pro { get; set; }
        public string unid_pro { get; set; }
        public string bar2_pro { get; set; }
        public string orden_pro { get; set; }
    }

    public class base_pro
    {
        public decimal vlr2_pro { get; set; }
        public decimal vlrb_pro { get; set; }        
        public decimal cost_pro { get; set; }
        public decimal cosp_pro { get; set; }
    }

    public class cheque
    {
        public string nume_doc { get; set; }
        public string codi_bant { get; set; }
        public DateTime fcon_doc { get; set; }
        public decimal valo_doc { get; set; }
        public string codi_cli { get; set; }
        public string nomb_bant { get; set; }

        /// <summary>
        /// Returns the cheques of the given clients whose fcon_doc is later than FoxPro's DATE(),
        /// each joined to its bank in bancost.
        /// </summary>
        public static IEnumerable<cheque> Cheques(ERPContext DC, string tercerosid)
        {
            List<cheque> cheques = new List<cheque>();
            // Connects only when ConnFox was never created. If it exists but is closed, its
            // connection string is still copied below.
            if (ConexionPrisaLix.ConnFox == null)
            {
                ConexionPrisaLix.ConectarPrisaLix(DC);
            }            
            // Uses its own connection built from the shared connection string, opened and disposed
            // inside this method, so ConnFox itself stays as it was.
            OleDbConnection connOleDB = new OleDbConnection();
            connOleDB.ConnectionString = ConexionPrisaLix.ConnFox.ConnectionString;
            using (OleDbConnection conn = connOleDB)
            {
                conn.Open();
                OleDbCommand com = new OleDbCommand();
                com.Connection = conn;
                using (OleDbCommand cmd = com)
                {
                    // Splits the comma list and emits one ? per entry: "C1,C2" gives IN(?,?) with
                    // two parameters added in the same order. Entries are not trimmed, so a space
                    // after a comma stays part of the code.
                    string[] terceros = tercerosid.Split(',');
                    // In the result, codi_bant is the bank code and bank name joined with ' - ',
                    // while nomb_bant repeats the name alone.
                    cmd.CommandText += "SELECT nume_doc, cheque.codi_bant+' - '+bancost.nomb_bant as codi_bant, bancost.nomb_bant, fcon_doc, valo_doc, codi_cli FROM cheque INNER JOIN bancost ON bancost.codi_bant=cheque.codi_bant WHERE codi_cli IN(" + string.Join(",", terceros.Select(t => "?")) + ") and fcon_doc>DATE() ";
                    foreach (string terceroid in terceros)
                    {
                        cmd.Parameters.AddWithValue("?codi_cli", terceroid);
                    }

                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            cheques.Add(new cheque
                            {
                                codi_bant = Convert.ToString(dr["codi_bant"]),
                                codi_cli = Convert.ToString(dr["codi_cli"]),
                                fcon_doc = Convert.ToDateTime(dr["fcon_doc"]),
                                nume_doc = Convert.ToString(dr["nume_doc"]),
                                valo_doc = Convert.ToDecimal(dr["valo_doc"]),
                                nomb_bant = Convert.ToString(dr["nomb_bant"])
                            });
                        }
                    }
                }
            }
            return cheques;
        }
    }

    public class DocActaFox
    {
        /// <summary>
        /// Opens the shared FoxPro connection as soon as an instance is built.
        /// GenerarOActualizarACTA still needs a command on a FoxPro connection from the caller.
        /// </summary>
        public DocActaFox(ERPContext _OC)
        {
            OC = _OC;
            ConexionPrisaLix.ConectarPrisaLix(OC);
        }

        public ERPContext OC { get; set; }

        private List<string> _campos_actas;
        /// <summary>
        /// Built once on first use and joined with commas. The same list supplies both the INSERT
        /// column names and the count of ? markers, so the parameter additions in
        /// GenerarOActualizarACTA must follow this exact order.
        /// </summary>
        private string campos_actas  
        {
            get
            {
                if(_campos_actas == null)
                {
                    this._campos_actas = new List<string>();
                    this._campos_actas.Add("documentid");
                    this._campos_actas.Add("numero");
                    this._campos_actas.Add("rutero");
                    this._campos_actas.Add("codi_cli");
                    this._campos_actas.Add("nomb_cli");
                    this._campos_actas.Add("dire_cli");
                    this._campos_actas.Add("poblacion");
                    this._campos_actas.Add("detalle");
                    this._campos_actas.Add("fecha");
                    this._campos_actas.Add("estado");
                    this._campos_actas.Add("tipoacta");
                    this._campos_actas.Add("peso");
                }
                return string.Join(",", this._campos_actas.ToArray());
            }
        }

        /// <summary>
        /// Reloads the document from OC and checks whether actas already holds a row for its id. It
        /// then inserts a row with a fresh number or updates the existing row, and finally flags
        /// the entity as synchronized. Only docx.id is used; every other value comes from the
        /// reloaded entity.
        /// </summary>
        public void GenerarOActualizarACTA(OleDbCommand dbComandoVFP, documento docx, string Rutero = null, bool DesEnrutar = false)
        {
            #region Maestro del documento    

            documento doc = OC.documento.Where(d => d.id == docx.id).SingleOrDefault();
            int? result = null;
            DateTime dfecha = DateTime.Now.Date;
            Boolean existe = false;
            // Un-routing clears estadofludoc on the tracked entity; the method itself never saves
            // OC.
            if (DesEnrutar)
            {
                doc.estadofludoc = null;
            }
            #region verificar existe documento de destino            
            try
            {
                dbComandoVFP.CommandText = "SELECT numero, rutero FROM actas WHERE documentid=?";
                dbComandoVFP.Parameters.Clear();
                // documentid is compared as text, so the id is passed as a string.
                dbComandoVFP.Parameters.AddWithValue("?documentid", doc.id.ToString());
                using (OleDbDataReader dr = dbComandoVFP.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        existe = true;
                        result = (int?)dr["numero"];
                        // An explicit Rutero wins. Otherwise the route already stored on the row
                        // is kept, so an update made without a route does not erase it.
                        if (string.IsNullOrEmpty(Rutero))
                        {
                            Rutero = Convert.ToString(dr["rutero"]);
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                throw new ApplicationException(string.Format("Error consultando campo numero en foxpro # {0}-{1}", doc.tipo, doc.numero), Exc);
            }
            #endregion verificar existe documento de destino           
            if (!existe)
            {                                
                //consigue numero de acta
                result = ObtenerNuevonumeroActaFox(dbComandoVFP);
            }
            string codicli = BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.vendedorID);
            string detalle = doc.observac ?? "";
            // A missing weight is written as 0.
            decimal peso = doc.peso.GetValueOrDefault(0m);
            // tipoacta is "1" when the observation contains "sobre" in any letter case (for
            // example "Entrega SOBRE"), and empty otherwise.
            string tipoacta = detalle.ToLower().Contains("sobre") ? "1" : "";
            if (!existe)
            {
                #region inserta registro actas principal                                                                                      
                try
                {
                    String[] fields = this.campos_actas.Split(',');
                    // Builds one ? per field: 12 fields give a string of 12 '?' characters, which
                    // is split into single characters and joined as "?,?,…,?".
                    String[] fieldFormated = new string('?', fields.Count()).Select(g => g.ToString()).ToArray();
                    string param = string.Join(",", fieldFormated);
                    dbComandoVFP.CommandText = string.Format("INSERT INTO actas({0})values({1})",this.campos_actas,param);
                    dbComandoVFP.Parameters.Clear();
                    //campos acta
                    dbComandoVFP.Parameters.AddWithValue("documentid", doc.id.ToString());
                    dbComandoVFP.Parameters.AddWithValue("numero", result);
                    dbComandoVFP.Parameters.AddWithValue("rutero", Rutero);
                    dbComandoVFP.Parameters.AddWithValue("codi_cli", codicli);
                    dbComandoVFP.Parameters.AddWithValue("nom_cli", doc.tercero.nombrecompleto);
                    dbComandoVFP.Parameters.AddWithValue("dire_cli", doc.tercero.direccion);
                    // poblacion prefers the document's city, then the client's city, then an empty
                    // string.
                    dbComandoVFP.Parameters.AddWithValue("poblacion", doc.ciudad != null ? doc.ciudad.nombre : doc.tercero.ciudad != null ? doc.tercero.ciudad.nombre : "");                            
                    dbComandoVFP.Parameters.AddWithValue("detalle", detalle);
                    dbComandoVFP.Parameters.AddWithValue("fecha", dfecha);
                    // New rows always start with estado "1", even when a Rutero is given.
                    dbComandoVFP.Parameters.AddWithValue("estado", "1");
                    dbComandoVFP.Parameters.AddWithValue("tipoacta", tipoacta);
                    dbComandoVFP.Parameters.AddWithValue("peso", peso);
                    dbComandoVFP.ExecuteNonQuery();
                }
                catch (Exception Exc)
                {
                    throw new ApplicationException(String.Format("Error insertando registro 'pedi_dev' en foxpro. # {0}-{1}", doc.tipo, doc.numero), Exc);
                }
                #endregion inserta registro actas principal                                                       
            }
            else
            {
                #region actualiza registro actas principal                                                                                      
                try
                {
                    dbComandoVFP.CommandText =
                        "UPDATE actas" +
                        " SET rutero=?, estado=?, peso=?, detalle=?, tipoacta=? " +                        
                        " WHERE numero=? ";

                    dbComandoVFP.Parameters.Clear();                    
                    dbComandoVFP.Parameters.AddWithValue("?rutero", Rutero);                    
                    // estado becomes "3" when a route is present and the call is not un-routing,
                    // and "1" otherwise. For example, Rutero "R5" with DesEnrutar false gives "3".
                    dbComandoVFP.Parameters.AddWithValue("?estado", !string.IsNullOrEmpty(Rutero) && !DesEnrutar ? "3" : "1");
                    dbComandoVFP.Parameters.AddWithValue("?peso", peso);
                    dbComandoVFP.Parameters.AddWithValue("?detalle", detalle);
                    dbComandoVFP.Parameters.AddWithValue("tipoacta", tipoacta);
                    // The update matches on numero rather than documentid, using the number read
                    // during the existence check.
                    dbComandoVFP.Parameters.AddWithValue("?numero", result);
                    dbComandoVFP.ExecuteNonQuery();
                }
                catch (Exception Exc)
                {
                    throw new ApplicationException(String.Format("Error actualizando registro en 'ACTAS' foxpro. # {0}-{1}", doc.tipo, doc.numero), Exc);
                }
                #endregion actualiza registro actas principal                                                       
            }
            #endregion maestro del documento            
            // Both flags are set only after the insert or update returned without an exception.
            doc.sincfox = true;
            doc.sincronizado = true;
        }
                
        /// <summary>
        /// Reads the current counter, stores the counter plus one, and returns the value it read:
        /// an acta_n of 150 returns 150 and leaves 151 stored.
        /// </summary>
        private int ObtenerNuevonumeroActaFox(OleDbCommand tsql2)
        {
            int result = -1;
            try
            {
                tsql2.CommandText = @"SELECT acta_n FROM numera";
                tsql2.Parameters.Clear();
                // ExecuteScalar reads the first column of the first row. An empty numera gives
                // null, which Convert.ToInt32 turns into 0.
                result = Convert.ToInt32(tsql2.ExecuteScalar());

                // The UPDATE has no WHERE clause, so every row of numera receives the new value.
                tsql2.CommandText = @"UPDATE numera SET acta_n=? ";
                tsql2.Parameters.Clear();
                tsql2.Parameters.AddWithValue("?acta_n", result + 1);
                tsql2.ExecuteNonQuery();
            }
            catch (Exception Exc)
            {
                throw new ApplicationException(String.Format("Error obteniendo NUEVO numero de consecutivo para ACTA "), Exc);
            }
            return result;
        }
    }

    #endregion Tablas fox
}
