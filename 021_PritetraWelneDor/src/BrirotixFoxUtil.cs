 /*
  * Static helpers that read and change article fields in a Visual FoxPro table, base_pro, over OLE
  * DB, plus lookups of a customer's Fox code through Entity Framework. Each update method runs the
  * same sequence on a caller-supplied OleDbCommand whose connection is already open.
  * ABRIRTABLACOMPARTIDA opens the table shared, LOCATEFOR positions on the article, RLOCK locks
  * that record or throws, and a final EXECSCRIPT adds to or replaces fields and unlocks unless
  * told not to. Every step overwrites the same command's CommandText and parameters, so the steps
  * must run in this order on one connection for the Fox session state (selected table, current
  * record, lock) to carry over.
  */
 using ERP.Constants;
using ERP.DAL.Core;
using Pritetra.WelneDor.PrisaLix;
using Microsoft.EntityFrameworkCore;
using System;
using System.Data.OleDb;
using System.Linq;

namespace Pritetra.WelneDor 
{
    
    public class BrirotixFoxUtil
    {
        /// <summary>
        /// Debe venir un OleDbCommand con una conexión existente.</br> 
        /// Implementado el 27/03/2024 para v81.
        /// </summary>
        public static void ActualizarCantidadEXI_pro(OleDbCommand oComando, string articuloId,string bodegaID, decimal cantidad, bool unlock = true)
        {
            // Appended between bracket-delimited Fox string literals, so the pieces join with
            // carriage returns into one multi-line script when EXECSCRIPT evaluates its argument.
            string vbCRLF = "+chr(13)+";
            try
            {
                /* Debe venir un OleDbCommand con una conexión existente */
                ABRIRTABLACOMPARTIDA(oComando, "base_pro");

                LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);

                // Throws when the record lock cannot be taken, and the catch below rewraps that
                // error with the article id.
                RLOCK(oComando);

                // Here only BodeNEIVA routes the quantity to neiva_pro; the returns variant also
                // sends BodeNeivaMala there.
                bool EsBodNeiva = bodegaID == DocNotainvFox.BodeNEIVA;

                oComando.CommandText = "EXECSCRIPT("; //Con este NO necesito colocar QUIT, el panel me indica cuando se finaliza la ejecución.
                oComando.CommandText += "[  ] " + vbCRLF;
                oComando.CommandText += "[ SELECT base_pro ] " + vbCRLF;
                // Fox ? placeholders are bound by position, not by name, so the first parameter
                // added fills artid and the second fills cant.
                oComando.CommandText += "[ artid=?  ] " + vbCRLF;
                oComando.CommandText += "[ cant=? ] " + vbCRLF;
                // The script selects the table and locates the article again itself, so it does
                // not depend on the record pointer left by the earlier LOCATEFOR call.
                oComando.CommandText += "[ LOCATE FOR codi_pro=artid ] " + vbCRLF;

                if (!EsBodNeiva)
                {
                    // Adds the signed quantity, so a negative cantidad lowers stock; e.g. uexi_pro
                    // 20 with cantidad -3 becomes 17.
                    oComando.CommandText += "[ REPLACE uexi_pro WITH uexi_pro+cant IN base_pro ] " + vbCRLF;
                }
                else
                {
                    oComando.CommandText += "[ REPLACE neiva_pro WITH neiva_pro+cant IN base_pro ] " + vbCRLF;
                }


                /* Desbloquear la tabla o no para compartirla */
                if (unlock) oComando.CommandText += "[ UNLOCK IN base_pro ] ";
                else oComando.CommandText += "[ ]";


                // Closes the EXECSCRIPT call; when unlock is false the empty literal ends the list
                // and the record lock stays held for the caller to release later on this
                // connection.
                oComando.CommandText += " )";

                /* Añadir parámetros */
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cantidad", cantidad);

                /* Ejecutar Script */
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure, including a lock timeout from RLOCK, surfaces as an
                // ApplicationException naming the article, with the original error as the inner
                // exception.
                throw new ApplicationException(string.Format("Error afectando campo uexi_pro en foxpro. #articulo {0}",articuloId), ex);
            }
          
        }

    /// <summary>
    /// Debe venir un OleDbCommand con una conexión existente.</br> 
    /// Implementado el 28/03/2024 para v81.
    /// </summary>
    public static void ActualizarCost_pro(OleDbCommand oComando, string articuloId, decimal costounitario, bool unlock = true)
        {
            string vbCRLF = "+chr(13)+";

            try
            {
           
                /* Debe venir un OleDbCommand con una conexión existente */
                ABRIRTABLACOMPARTIDA(oComando, "base_pro");

                LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);

                RLOCK(oComando);


                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + vbCRLF;
                oComando.CommandText += "[ SELECT base_pro ] " + vbCRLF;
                oComando.CommandText += "[ artid=?  ] " + vbCRLF;
                oComando.CommandText += "[ _cost=? ] " + vbCRLF;
                oComando.CommandText += "[ LOCATE FOR codi_pro=artid ] " + vbCRLF;
                // Both cost fields are overwritten with the same unit cost; nothing is added to
                // the old values.
                oComando.CommandText += "[ REPLACE cost_pro WITH _cost, cosp_pro with _cost IN base_pro ] " + vbCRLF;
          


                /* Desbloquear la tabla o no para compartirla */
                if (unlock) oComando.CommandText += "[ UNLOCK IN base_pro ] ";
                else oComando.CommandText += "[ ]";


                oComando.CommandText += " )";

                /* Añadir parámetros */
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                // Bound by position: the first parameter fills artid and the second fills _cost.
                oComando.Parameters.AddWithValue("?_cost", costounitario);

                /* Ejecutar Script */
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error afectando campos: 'cost_pro', 'cosp_pro' en foxpro. #articulo {0}", articuloId), ex);
            }

        }

        /// <summary>
        /// Debe venir un OleDbCommand con una conexión existente.</br> 
        /// Esta función es identica a ActualizarCantidadEXI_pro, pero se creó para evitar problemas,
        /// ya que en contabilidad (origen externo foxpro), no se tiene en cuenta la columna EntradaSalida de GD_DetalleMercancia,
        /// por lo tanto  si se afecta negativo a la cantidad sale mal la cantidad en ERP y lo mismo en foxpro
        /// Implementado el 27/03/2024 para v81.
        /// </summary>
        public static void ActualizarCantidadEXI_proConDevoluciones(OleDbCommand oComando, string articuloId, string bodegaID, decimal cantidad, bool unlock = true)
        {
            string vbCRLF = "+chr(13)+";
            try
            {
                /* Debe venir un OleDbCommand con una conexión existente */
                ABRIRTABLACOMPARTIDA(oComando, "base_pro");

                LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);

                RLOCK(oComando);

                // Unlike ActualizarCantidadEXI_pro, both Neiva warehouses credit neiva_pro; any
                // other warehouse, null included, credits uexi_pro.
                bool EsBodNeiva = bodegaID == DocNotainvFox.BodeNEIVA || bodegaID == DocNotainvFox.BodeNeivaMala;

                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + vbCRLF;
                oComando.CommandText += "[ SELECT base_pro ] " + vbCRLF;
                oComando.CommandText += "[ artid=?  ] " + vbCRLF;
                oComando.CommandText += "[ cant=? ] " + vbCRLF;
                oComando.CommandText += "[ LOCATE FOR codi_pro=artid ] " + vbCRLF;

                if (!EsBodNeiva)
                {
                    oComando.CommandText += "[ REPLACE uexi_pro WITH uexi_pro+cant IN base_pro ] " + vbCRLF;
                }
                else
                {
                    oComando.CommandText += "[ REPLACE neiva_pro WITH neiva_pro+cant IN base_pro ] " + vbCRLF;
                }


                /* Desbloquear la tabla o no para compartirla */
                if (unlock) oComando.CommandText += "[ UNLOCK IN base_pro ] ";
                else oComando.CommandText += "[ ]";


                oComando.CommandText += " )";

                /* Añadir parámetros */
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cantidad", cantidad);

                /* Ejecutar Script */
                oComando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error afectando campo uexi_pro en foxpro. #articulo {0}", articuloId), ex);
            }

        }


        /// <summary>
        /// Debe venir un OleDbCommand con una conexión existente.</br> 
        /// Implementado el 28/03/2024 para v81.
        /// </summary>
        public static void ActualizarCantidadFacturadaBasePro(OleDbCommand oComando, string articuloId, decimal cantidad)
        {
            string vbCRLF = "+chr(13)+";
            try
            {
                /* Debe venir un OleDbCommand con una conexión existente */
                ABRIRTABLACOMPARTIDA(oComando, "base_pro");

                LOCATEFOR(oComando, "base_pro", "codi_pro", articuloId);

                RLOCK(oComando);

                oComando.CommandText = "EXECSCRIPT(";
                oComando.CommandText += "[  ] " + vbCRLF;
                oComando.CommandText += "[ SELECT base_pro ] " + vbCRLF;
                oComando.CommandText += "[ artid=?  ] " + vbCRLF;
                oComando.CommandText += "[ cant=? ] " + vbCRLF;
                oComando.CommandText += "[ LOCATE FOR codi_pro=artid ] " + vbCRLF;

                // Accumulates into ufac_pro the same way the stock updates do; this method has no
                // unlock flag and always releases the record at the end.
                oComando.CommandText += "[ REPLACE ufac_pro WITH ufac_pro+cant IN base_pro ] " + vbCRLF;
               
                oComando.CommandText += "[ UNLOCK IN base_pro ] ";

                oComando.CommandText += " )";

                /* Añadir parámetros */
                oComando.Parameters.Clear();
                oComando.Parameters.AddWithValue("?artid", articuloId);
                oComando.Parameters.AddWithValue("?cant", cantidad);

                /* Ejecutar Script */
                oComando.ExecuteNonQuery();
        }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error afectando ultima cantidad Facturada ufac_pro en tabla de foxpro. #articulo {0}", articuloId), ex);
            }

        }

            /// <summary>
            /// No abre conexión con sql, ni con fox. Se verifica si el estado es aprobado.
            /// </summary>
        public static bool AprobadoPorCarteraEnFoxPromotora(ERPContext oc, string tipo, string numero, string clienteID, string numexterno, string vendedorID)
        {
         
            
            // Stays false unless an order is found and its status matches.
            bool result = false;

            try
            {
                using (OleDbCommand oComando = new())
                {
                    // Runs on the shared ConexionPrisaLix.ConnFox connection instead of a caller's
                    // command; oc is only used to resolve the customer's Fox code.
                    oComando.Connection = ConexionPrisaLix.ConnFox;
                    oComando.CommandText = "SELECT esta_ped FROM pedi_ped WHERE npda_ped=? and codi_cli=? and nume_ped=?";
                    // Positional binding: numero fills npda_ped, the resolved Fox customer code
                    // fills codi_cli, and numexterno fills nume_ped.
                    oComando.Parameters.AddWithValue("?numero", numero);
                    oComando.Parameters.AddWithValue("?codi_cli", GetCodigoTerceroFox(oc, clienteID, vendedorID));
                    oComando.Parameters.AddWithValue("?nume_ped", numexterno);

                    // ExecuteScalar gives the first column of the first matching row, or null when
                    // no order matches, which leaves result false.
                    var varestadoped = oComando.ExecuteScalar();
                    if (varestadoped != null)
                    {
                        // Only a status whose string form is exactly "3" counts; every other value
                        // yields false.
                        if ((varestadoped == null ? null : Convert.ToString(varestadoped)) == "3")
                            result = true;
                      
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures of the customer-code lookup, such as a missing tervend entry, are
                // wrapped here as well, tagged with tipo and numero.
                throw new ApplicationException(string.Format("Error obteniendo estado de pedido {0}-{1} ",tipo,numero), ex);
            }


            return result;
        }


     

        /// <summary>
        /// Abre la tabla compartida. Se usa '[ SET REPROCESS TO 10 SECONDS ] ' para esperar hasta 10 segundos
        /// si la tabla está bloqueada por otro proceso de foxpro.
        /// </summary>
        public static void ABRIRTABLACOMPARTIDA(OleDbCommand oComando, string tabla)
        {
            string vbCRLF = "+chr(13)+";

            oComando.CommandText = "EXECSCRIPT(";
            // Makes later lock attempts in this Fox session, such as the one in RLOCK, keep
            // retrying for up to 10 seconds before they fail.
            oComando.CommandText += "[ SET REPROCESS TO 10 SECONDS ] " + vbCRLF;
            oComando.CommandText += "[  ] " + vbCRLF;
            // AGAIN with IN 0 opens the table in the next free work area even when it is already
            // open in this session.
            oComando.CommandText += string.Format("[      USE {0} AGAIN IN 0 ] ", tabla) + vbCRLF;
            oComando.CommandText += "[  ] " + vbCRLF;
            oComando.CommandText += "[  ] ";

            oComando.CommandText += " )";
            /* Añadir parámetros */
            oComando.Parameters.Clear();
            /* Ejecutar Script */
            oComando.ExecuteNonQuery();
        }

        /// <summary>
        /// Selects the named table and moves its record pointer to the first row whose key field
        /// equals valor, leaving that row current for the RLOCK call that follows.
        /// </summary>
        public static void LOCATEFOR(OleDbCommand oComando, string tabla, string campollave, string valor)
        {
            string vbCRLF = "+chr(13)+";

            /* IMPLEMENTADO VFP9
             * exclusivo
             * otro equipo se mantiene bloqueado
             */
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText += string.Format("[ SELECT {0} ] ", tabla) + vbCRLF;
            oComando.CommandText += "[ artid=?  ] " + vbCRLF;
            // Table and key field names are formatted into the script text, while valor travels as
            // the single positional parameter.
            oComando.CommandText += string.Format("[ LOCATE FOR {0}=artid ] ", campollave) + vbCRLF;

            oComando.CommandText += "[  ] ";
            oComando.CommandText += " )";
            /* Añadir parámetros */
            oComando.Parameters.Clear();
            oComando.Parameters.AddWithValue("?artid", valor);

        
            /* Ejecutar Script */
            oComando.ExecuteNonQuery();

        }

        /// <summary>
        /// Tries to lock the current record of the selected work area, waiting as long as SET
        /// REPROCESS allows.
        /// </summary>
        public static void RLOCK(OleDbCommand oComando)
        {
            string vbCRLF = "+chr(13)+";

            /* Para bloquear */
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText += "[  ] " + vbCRLF;
            oComando.CommandText += "[ bloqueo=RLOCK() ] " + vbCRLF;
            oComando.CommandText += "[ RETURN bloqueo  ] ";
            oComando.CommandText += " )";

            /* Añadir parámetros */
            oComando.Parameters.Clear();

            /* Ejecutar Script */
            bool bloqueo = Convert.ToBoolean(oComando.ExecuteScalar()); //Devulve true or false si logró bloquear la fila o no
           
            // RLOCK() returns .F. when the lock is refused, which stops an update before any field
            // is changed.
            if (!bloqueo)
            {
                throw new ApplicationException("No se logró bloquear la fila de la tabla en el tiempo especificado.");
            }
           
        }

        /// <summary>
        /// The script has no SELECT or LOCATE, so it reads the record already current in this
        /// connection's Fox session; callers must first position on the article, for example with
        /// ABRIRTABLACOMPARTIDA and LOCATEFOR.
        /// </summary>
        public static decimal GetInvenDisponible(OleDbCommand oComando, string articuloID, bool esBodNeiva = false)
        {
            string vbCRLF = "+chr(13)+";
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText += "[  ] " + vbCRLF;

            string campo = string.Empty;

            if (!esBodNeiva)
            {
                // Available stock is stock minus damaged minus separated, forced to 0 when the
                // separated quantity is negative; e.g. uexi 50, umal 5, usep 10 gives 35, while
                // usep -2 gives 0.
                campo = " RETURN IIF(usep_pro<0, 0, (uexi_pro - umal_pro - usep_pro) ) ";
            }
            else
            {
                // Same rule on the Neiva columns; e.g. neiva 12, maln 2, sepn 4 gives 6.
                campo = " RETURN IIF(sepn_pro<0, 0, (neiva_pro - maln_pro - sepn_pro) ) ";
            }
            oComando.CommandText += string.Format("[ {0} ] ", campo);
            oComando.CommandText += " )";

            /* Añadir parámetros */
            oComando.Parameters.Clear();
            oComando.Parameters.AddWithValue("?artid", articuloID);

            decimal inven = Convert.ToDecimal(oComando.ExecuteScalar());

            return inven;
        }

        /// <summary>
        /// Returns the damaged quantity of the current record (umal_pro, or maln_pro for Neiva),
        /// with the same positioning requirement as GetInvenDisponible.
        /// </summary>
        public static decimal GetInvenMalestado(OleDbCommand oComando, string articuloID, bool esBodNeiva = false)
        {
            string vbCRLF = "+chr(13)+";
            oComando.CommandText = "EXECSCRIPT(";
            oComando.CommandText += "[  ] " + vbCRLF;

            string campo = string.Empty;

            if (!esBodNeiva)
            {
                campo = " RETURN umal_pro ";
            }
            else
            {
                campo = " RETURN maln_pro ";
            }
            oComando.CommandText += string.Format("[ {0} ] ", campo);
            oComando.CommandText += " )";

            /* Añadir parámetros */
            oComando.Parameters.Clear();
            oComando.Parameters.AddWithValue("?artid", articuloID);

            decimal inven = Convert.ToDecimal(oComando.ExecuteScalar());

            return inven;
        }

        /// <summary>
        /// Codigo del tercero en su base de datos de fox.
        /// </summary>
        public static string GetCodigoTerceroFox(ERPContext UoW, string terID, string vendedorID = null)
        {
            string terceroext = null;
            // With a vendor, the code must exist in tervend for that customer and vendor pair, and
            // the first match is taken; without one, the method throws.
            if (!string.IsNullOrEmpty(vendedorID))
            {
                terceroext = UoW.tervend
                          .Where(tv => tv.clienteID == terID && tv.vendedorID == vendedorID)
                          .Select(tv => tv.terceroext)
                          .FirstOrDefault();
                if (string.IsNullOrEmpty(terceroext))
                {
                    throw new ApplicationException(string.Format("No se encontró el código interno de foxpro, para el cliente con identificación '{0}' y vendedor '{1}'", terID,vendedorID));
                }
            }
            else
            {
                // Without a vendor, the tercero's own codigo is used; SingleOrDefault throws if
                // more than one tercero shares the id.
                terceroext = UoW.tercero
          .Where(tv => tv.id == terID)
          .Select(tv => tv.codigo)
          .SingleOrDefault();
                if (string.IsNullOrEmpty(terceroext))
                {
                    //Possibilitar que el codigo interno se tome de la identificación
                    terceroext = terID;
                }
            }

            return terceroext;

        }


        /// <summary>
        /// Returns the first tervend code found for the customer with no vendor filter, and throws
        /// when the customer has none.
        /// </summary>
        public static string GetFirtsCodigoTerceroFox(ERPContext UoW, string terID)
        {
            
            string terceroext = UoW.tervend
                          .Where(tv => tv.clienteID == terID)
                          .Select(tv => tv.terceroext)
                          .FirstOrDefault();
            if (string.IsNullOrEmpty(terceroext))
            {
                throw new ApplicationException(string.Format("No se encontró el código interno de foxpro, para el cliente con identificación '{0}'", terID));
            }

            return terceroext;

        }
    }
}
