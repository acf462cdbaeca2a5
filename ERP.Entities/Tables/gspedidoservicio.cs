using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gspedidoservicio of the ERP database.</summary>
    public partial class gspedidoservicio
    {
        public gspedidoservicio()
        {
            gsitpedidoservicios = new HashSet<gsitpedidoservicio>();
            gsitreparapedidoservicios = new HashSet<gsitreparapedidoservicio>();
        }

        public int id { get; set; }
        public string centropedido { get; set; }
        public int? clienteID { get; set; }
        public string clienteNombre { get; set; }
        public string codigo { get; set; }
        public string cp { get; set; }
        public string cpfacturacion { get; set; }
        public string descripcion { get; set; }
        public string direccion { get; set; }
        public string direccionfacturacion { get; set; }
        public int direccionpostalservID { get; set; }
        public int empresaID { get; set; }
        public string estado { get; set; }
        public DateTime? fechaentrega { get; set; }
        public DateTime fechaservicio { get; set; }
        public string idexterno { get; set; }
        public bool integrado { get; set; }
        public string lastsyncversion { get; set; }
        public string mainaccount { get; set; }
        public string moneda { get; set; }
        public string muestraAlbaran { get; set; }
        public string muestraFactura { get; set; }
        public string muestraPedidoVenta { get; set; }
        public string nombre { get; set; }
        public int numcasoID { get; set; }
        public string numero { get; set; }
        public int objetoservicioID { get; set; }
        public string observacion { get; set; }
        public string observacionescli { get; set; }
        public string observacionesint { get; set; }
        public string paisfacturacion { get; set; }
        public string pedidoserviciosinproducto { get; set; }
        public string pedidoVentaServ { get; set; }
        public string plazoEnvio { get; set; }
        public string poblacion { get; set; }
        public string poblacionfacturacion { get; set; }
        public string provincia { get; set; }
        public string provinciafacturacion { get; set; }
        public int resolucionID { get; set; }
        public string servicioextinventory { get; set; }
        public int sintomaID { get; set; }
        public string tareaservicio { get; set; }
        public string telefono { get; set; }
        public string tipoPedido { get; set; }
        public string ultimoAlbaranServ { get; set; }
        public string updating { get; set; }
        public string zonaenvio { get; set; }
        public virtual cliente cliente { get; set; }
        public virtual contacto contacto { get; set; }
        public virtual ICollection<gsitpedidoservicio> gsitpedidoservicios { get; set; }
        public virtual ICollection<gsitreparapedidoservicio> gsitreparapedidoservicios { get; set; }
        public virtual pais pais { get; set; }
    }
}
