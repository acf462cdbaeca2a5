/*
 * Exports pending sales order lines to a flat text file. GetPrevPlano reads order item rows for a
 * date range and maps each row to a visionPedido record. GenerarPlano then writes those records
 * one per line as comma-separated fields in a fixed order, ending with a form-feed character. The
 * caller passes the list from the first method to the second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ERP.DAL.Repositories;
using Fennetix.Common.Core;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Constants;
using ERP.Entities.Results.Integration.Vision;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Holds no state; both methods are static.
    /// </summary>
    public class visionPedidoGenPlano
    {
        public static List<PlanosRegistroControl.visionPedido> GetPrevPlano(UnitOfWorkEF UoW, DateTime Fecha1, DateTime Fecha2)
        {
            List<VisionPedidoResult> ListPedidos = null;

            List<PlanosRegistroControl.visionPedido> visypedido = new List<PlanosRegistroControl.visionPedido>();
            // A repository failure is rethrown as ApplicationException with the original as its
            // inner exception, so no partial list is returned.
            try
            {
                //Saldo pendientes de pedidos
                ListPedidos = UoW.DocumentoRepo.GetItartVisionPedidoResult(ClasesComprobante.Pedido.Codigo, Fecha1, Fecha2);
            }
            catch (System.Exception ex)
            {
                throw new ApplicationException("Error obteniendo información de pedidos del periodo", ex);
            }
            //Proceso de los pedidos
            foreach (VisionPedidoResult pedidoITART in ListPedidos)
            {

                PlanosRegistroControl.visionPedido visyp = new PlanosRegistroControl.visionPedido();

                visyp.IFCLIENTE = pedidoITART.clienteID;
                visyp.IFBODEGA = pedidoITART.bodegaID;     
                // The document reference is the type code followed by StringHelper.Right(numero,
                // 7).
                visyp.IFFACT = pedidoITART.tipo + Fennetix.Common.Core.StringHelper.Right(pedidoITART.numero,7);
                visyp.IFARTIC = pedidoITART.articuloID;
                // codigo must convert to an int; otherwise Convert.ToInt32 throws and the whole
                // export stops.
                visyp.IFNUMERO = Convert.ToInt32(pedidoITART.codigo);
                visyp.IFEAN = pedidoITART.codbar;
                visyp.IFNOMBRE = pedidoITART.detalle;  
                visyp.IFUNIMED = pedidoITART.nombrepres;
                visyp.IFCANT = pedidoITART.cantidadpres;
                visyp.IFVLRUNI = pedidoITART.vrunit;
                // The gross value gets the unit price, the same value as IFVLRUNI.
                visyp.IFVLRBRU = pedidoITART.vrunit;
                visyp.IFTIMP = pedidoITART.tarivaID;
                visyp.IFPORIVA = pedidoITART.piva;
                visyp.IFVLRIVA = pedidoITART.vriva;
                visyp.IFVLRNET = pedidoITART.vrtotal;
                visyp.IFFECHA = pedidoITART.fecha;
                visyp.IFVENDED = pedidoITART.vendedorID;
                // The inventory type is always the fixed code GE.
                visyp.IFTIPINV = "GE";
                visyp.IFLISTA = pedidoITART.listprecioID;
                visypedido.Add(visyp);
            }
            return visypedido;
        }

        /// <summary>
        /// Creates or overwrites the file at rutaArchi, using StreamWriter's default UTF-8
        /// encoding.
        /// </summary>
        public static void GenerarPlano(string rutaArchi, List<PlanosRegistroControl.visionPedido> visionregiscontrol)
        {
            using (StreamWriter sw = new StreamWriter(rutaArchi))
            {

                //Linea 
                string visysep = ",";
                string visyeol = "\f";
                // cont counts written records, so a line break precedes every record except the
                // first and the last record has no trailing newline.
                int cont = 1;

                foreach (PlanosRegistroControl.visionPedido cabecera in visionregiscontrol)
                {
                    if (cont > 1)
                    {
                        sw.WriteLine();
                    }
                    // Fields are written in this fixed order, separated by commas, each formatted
                    // by its own ToString; an empty list writes only the end marker.
                    sw.Write(cabecera.IFCLIENTE);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFBODEGA);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFFACT);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFARTIC);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFNUMERO);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFEAN);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFNOMBRE);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFUNIMED);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFCANT);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFVLRUNI);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFVLRBRU);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFTIMP);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFPORIVA);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFVLRIVA);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFVLRNET);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFFECHA);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFVENDED);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFTIPINV);
                    sw.Write(visysep);
                    sw.Write(cabecera.IFLISTA);
                    cont++;
                }

                // A form-feed character follows the last record as the end marker.
                sw.Write(visyeol); // last line should end with 'EOL'
                sw.Close();
            }
        }


    }
}
