/*
 * Holds one ventasDw row: articuloID, a nullable cantidad, clase, fecha, tipo and numero, tipoped
 * and numeroped, and vendedorID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ventasDw of the ERP database.</summary>
    public partial class ventasDw
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public decimal? cantidad { get; set; }
        public string clase { get; set; }
        /// <summary>
        /// clienteID is a nullable int here, while tercero, tervend and rutaentrega use string
        /// client ids, so a join between them needs a conversion.
        /// </summary>
        public int? clienteID { get; set; }
        public DateTime fecha { get; set; }
        public string numero { get; set; }
        public string numeroped { get; set; }
        public string tipo { get; set; }
        public string tipoped { get; set; }
        public string vendedorID { get; set; }
    }
}
