/*
 * Carries one line of a service order. It holds the parent order's ID, its position in orden, a
 * transaction type number, quantities and a total amount, and an optional time window. Related
 * records are each given both as a nullable numeric ID and as a string code. GsPedidoservicioDTO
 * holds these lines in one of its two collections, and pedidoservicioID points back to that
 * order's id.
 */
using ERP.Entities;

using System;
using System.Collections.Generic;

namespace ERP.Integration.Dtos.DynamicsAX
{
    public class GsItpedidoservicioDTO
    {

        public long id { get; set; }
        public int empresaID { get; set; }
        public long pedidoservicioID { get; set; }
        public int orden { get; set; }
        public long? idexterno { get; set; }
        public int tipotransaccion { get; set; }
        public long? relacionobjetoservicioID { get; set; }
        public string serierelacionobjetoservicio { get; set; }
        public long? objetoservicioID { get; set; }
        public string codigoobjetoservicio { get; set; }
        public long? tareaservicioID { get; set; }
        public string codigotareaservicio { get; set; }
        public long? categoriaproyectoID { get; set; }
        public string codigocategoriagasto { get; set; }
        public string descripcion { get; set; }
        public decimal cantidad { get; set; }
        public decimal cantestimada { get; set; }
        public decimal vrtotal { get; set; }
        public DateTime? fechahorainicio { get; set; }
        public DateTime? fechahorafinal { get; set; }
        public string articuloID { get; set; }
        public string codigo2articulo { get; set; }
        public DateTime? horaempezardespues { get; set; }
        public DateTime? horaterminaantes { get; set; }
        public string trabajadorID { get; set; }
        public string codigotrabajador { get; set; }
        public long? inventdimID { get; set; }
        public string codigoinventdim { get; set; }
        public bool registrado { get; set; }
        /// <summary>
        /// This list is never initialised here, so it is null until assigned, and readers must
        /// handle that.
        /// </summary>
        public List<docuref> docusref { get; set; }
    }
}
