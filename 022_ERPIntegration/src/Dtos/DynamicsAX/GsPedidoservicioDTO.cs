/*
 * Carries the header of a service order: its IDs, number, customer and remarks, together with its
 * item lines and repair lines.
 */
using System.Collections.Generic;

namespace ERP.Integration.Dtos.DynamicsAX
{
    public class GsPedidoservicioDTO
    {

        public long id { get; set; }
        public long? idexterno { get; set; }
        public string numero { get; set; }
        public string clienteID { get; set; }
        public string codigocliente { get; set; }
        public string nomcliente { get; set; }
        public string observacion { get; set; }
        /// <summary>
        /// Neither collection is initialised here, so each one is null until assigned.
        /// </summary>
        public IEnumerable<GsItpedidoservicioDTO> gsItpedidoserviciosDTO { get; set; }
        public IEnumerable<GsItreparapedidoservicioDTO> gsItreparapedidoserviciosDTO { get; set; }
    }
}
