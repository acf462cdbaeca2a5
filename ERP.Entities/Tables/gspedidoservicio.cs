/*
 * Row type for table gspedidoservicio, the header that owns two child collections:
 * gsitpedidoservicio rows and gsitreparapedidoservicio rows. It holds client data, a delivery
 * address and a separate billing address, dates, display flags, and several optional IDs. None of
 * those IDs has a navigation property; only the two collections link to other entities.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gspedidoservicio of the ERP database.</summary>
    public partial class gspedidoservicio
    {
        /// <summary>
        /// Both collections start as empty HashSets. Code can then add child rows to a new, unsaved
        /// order, or enumerate them, without a null check. A HashSet also ignores a second Add of
        /// the same instance.
        /// </summary>
        public gspedidoservicio()
        {
            gsitpedidoservicios = new HashSet<gsitpedidoservicio>();
            gsitreparapedidoservicios = new HashSet<gsitreparapedidoservicio>();
        }

        public long id { get; set; }
        /// <summary>
        /// cliente, clienteID and clienteNombre are three separate string columns. Nothing in this
        /// class keeps them consistent with one another.
        /// </summary>
        public string centropedido { get; set; }
        public string cliente { get; set; }
        public string clienteID { get; set; }
        public string clienteNombre { get; set; }
        public string codigo { get; set; }
        public string contacto { get; set; }
        /// <summary>
        /// cp, direccion, poblacion, provincia and pais each have a twin ending in "facturacion".
        /// The two sets are independent columns, and nothing here copies one into the other, so
        /// both must be filled when both are needed.
        /// </summary>
        public string cp { get; set; }
        public string cpfacturacion { get; set; }
        public string descripcion { get; set; }
        public string direccion { get; set; }
        public string direccionfacturacion { get; set; }
        public long? direccionpostalservID { get; set; }
        public int empresaID { get; set; }
        public string estado { get; set; }
        /// <summary>
        /// fechaentrega, fechaservicio and plazoEnvio are nullable and may be unset, while
        /// empresaID and tipoPedido are required. A new instance starts with tipoPedido 0.
        /// </summary>
        public DateTime? fechaentrega { get; set; }
        public DateTime? fechaservicio { get; set; }
        public long? idexterno { get; set; }
        /// <summary>
        /// integrado and the three muestra flags are non-nullable bools that default to false.
        /// pedidoserviciosinproducto and servicioextinventory are nullable, so they can also be
        /// null.
        /// </summary>
        public bool integrado { get; set; }
        public int? lastsyncversion { get; set; }
        public string mainaccount { get; set; }
        public string moneda { get; set; }
        public bool muestraAlbaran { get; set; }
        public bool muestraFactura { get; set; }
        public bool muestraPedidoVenta { get; set; }
        public string nombre { get; set; }
        public string numcasoID { get; set; }
        public string numero { get; set; }
        /// <summary>
        /// objetoservicioID, resolucionID, sintomaID and tareaservicio are nullable longs with no
        /// reference property, so loading the related row takes a separate query.
        /// </summary>
        public long? objetoservicioID { get; set; }
        public string observacion { get; set; }
        public string observacionescli { get; set; }
        public string observacionesint { get; set; }
        public string pais { get; set; }
        public string paisfacturacion { get; set; }
        public bool? pedidoserviciosinproducto { get; set; }
        public string pedidoVentaServ { get; set; }
        public DateTime? plazoEnvio { get; set; }
        public string poblacion { get; set; }
        public string poblacionfacturacion { get; set; }
        public string provincia { get; set; }
        public string provinciafacturacion { get; set; }
        public long? resolucionID { get; set; }
        public bool? servicioextinventory { get; set; }
        public long? sintomaID { get; set; }
        public long? tareaservicio { get; set; }
        public string telefono { get; set; }
        public int tipoPedido { get; set; }
        public string ultimoAlbaranServ { get; set; }
        public string updating { get; set; }
        public string zonaenvio { get; set; }
        /// <summary>
        /// The constructor fills these collections. A setter can still replace them, including with
        /// null.
        /// </summary>
        public virtual ICollection<gsitpedidoservicio> gsitpedidoservicios { get; set; }
        public virtual ICollection<gsitreparapedidoservicio> gsitreparapedidoservicios { get; set; }
    }
}
