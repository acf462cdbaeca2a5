/*
 * Writes approval changes for a sales order into the pedi_ped table over the shared OleDb
 * connection held by ConexionPrisaLix. Each approval method reopens that connection if it is
 * missing or closed, loads the ERP documento by id, and picks a status code from one approval
 * flag. It then runs a positional UPDATE that records the current user and a timestamp, keyed by
 * the document's number, a customer code and its external number. Any failure inside the command
 * is rethrown as ApplicationException with the original as inner exception.
 */
using System;
using System.Data.OleDb;
using System.Linq;
using ERP.DAL.Core;

namespace Pritetra.WelneDor.PrisaLix
{
    public class DocVentaFox
    {
        
        public static void ActualizarCantidadSeparaUsep_pro(OleDbCommand oComando, string articuloId, string bodegaID,  decimal cantidad)
        {
        }

        public static void ActualizarPedido_apru1_ped(ERPContext OC, int docID)
        {
            // The connection is static and shared, so it is created here only when it is null or
            // not in the Open state.
            if (ConexionPrisaLix.ConnFox == null || ConexionPrisaLix.ConnFox.State != System.Data.ConnectionState.Open)
            {
                ConexionPrisaLix.ConectarPrisaLix(OC, null);
            }

            ERP.Entities.documento doc = OC.documento.Where(d => d.id == docID).SingleOrDefault();
            // Only a true commercial-approval flag gives status "2"; false or any other value
            // gives "4".
            string strEstaped = doc.apropedcomer == true? "2" : "4";


            try
            {
                using (OleDbCommand oComando = new OleDbCommand())
                {
                    oComando.Connection = ConexionPrisaLix.ConnFox;
                    oComando.CommandText = "Update pedi_ped SET esta_ped=?, apru1_ped=?, fhora2=DATETIME() WHERE npda_ped=? and codi_cli=? and nume_ped=?";
                    // OleDb binds ? placeholders by position, so these names are ignored and the
                    // order matters: esta_ped, apru1_ped, then npda_ped gets doc.numero, codi_cli,
                    // and nume_ped gets numexterno.
                    oComando.Parameters.AddWithValue("?esta_ped", strEstaped);
                    oComando.Parameters.AddWithValue("?apru1_ped", ERPApplication.Current.CurrentUser);
                    oComando.Parameters.AddWithValue("?numero", doc.numero);
                    // The customer code is resolved from the document's third party and
                    // salesperson through BrirotixFoxUtil, inside the try, so a failure here is
                    // also wrapped.
                    oComando.Parameters.AddWithValue("?codi_cli", BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.vendedorID));
                    oComando.Parameters.AddWithValue("?nume_ped", doc.numexterno);
                    oComando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error cambiando estado de aprobación 1 en Fox", ex);
            }
        }

        public static void ActualizarPedido_apru2_ped(ERPContext OC,int docID)
        {
            if (ConexionPrisaLix.ConnFox == null || ConexionPrisaLix.ConnFox.State != System.Data.ConnectionState.Open)
            {
                ConexionPrisaLix.ConectarPrisaLix(OC, null);
            }

            ERP.Entities.documento doc = OC.documento.Where(d => d.id == docID).SingleOrDefault();
            // A true portfolio-approval flag gives status "3"; otherwise the status goes back to
            // "2".
            string strEstaped = doc.apropedcarte == true ? "3" : "2";

            try
            {
                using (OleDbCommand oComando = new OleDbCommand())
                {
                    oComando.Connection = ConexionPrisaLix.ConnFox;
                    // Same parameter order as the first approval, but it writes apru2_ped and
                    // stamps fhora3.
                    oComando.CommandText = "UPDATE pedi_ped SET esta_ped=?, apru2_ped=?, fhora3=DATETIME() WHERE npda_ped=? and codi_cli=? and nume_ped=?";
                    oComando.Parameters.AddWithValue("?esta_ped", strEstaped);
                    oComando.Parameters.AddWithValue("?apru2_ped", ERPApplication.Current.CurrentUser);
                    oComando.Parameters.AddWithValue("?numero", doc.numero);
                    oComando.Parameters.AddWithValue("?codi_cli", BrirotixFoxUtil.GetCodigoTerceroFox(OC, doc.terceroID1, doc.vendedorID));
                    oComando.Parameters.AddWithValue("?nume_ped", doc.numexterno);
                    oComando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error cambiando estado de aprobación 2 en Fox", ex);
            }
        }

        public static void AnularPedidoPCAFox(ERPContext OC, ERP.Entities.documento doc)
        {
        }

        public static void RestarSeparadoYexistencia(OleDbCommand oComando, string articuloId, string bodegaID, decimal cantidad)
        {
        }

        public static void RestarExistencia(OleDbCommand oComando, string articuloId, string bodegaID, decimal cantidad)
        {
        }
    }
}
