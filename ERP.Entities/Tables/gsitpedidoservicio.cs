/*
 * Holds one gsitpedidoservicio row: an article line with quantities, a total, time bounds and many
 * optional long references. Virtual navigations lead to tercero (as trabajador), articulo,
 * categoriaproyecto, gsobjetoservicio, gsrelacionobjetoservicio and gstareaservicio, next to ID
 * properties such as trabajadorID and articuloID. No attribute in this class binds them, so their
 * pairing rests on Entity Framework's conventions.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsitpedidoservicio of the ERP database.</summary>
    public partial class gsitpedidoservicio
    {
        public long id { get; set; }
        public string articuloID { get; set; }
        public decimal cantestimada { get; set; }
        public decimal cantidad { get; set; }
        public long categoriaproyectoID { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public bool esReprogramacion { get; set; }
        public long? gspedidoservicio { get; set; }
        /// <summary>
        /// Non-nullable DateTimes, so an unset value reads as DateTime.MinValue, and nothing here
        /// checks which comes first.
        /// </summary>
        public DateTime horaempezardespues { get; set; }
        public DateTime horaterminaantes { get; set; }
        /// <summary>
        /// A nullable long kept apart from the string articuloID; this class does not keep the two
        /// in agreement.
        /// </summary>
        public long? IDARTICULO { get; set; }
        public long? idexterno { get; set; }
        public long? inventdimID { get; set; }
        public int? lastsyncversion { get; set; }
        public int lineaPV { get; set; }
        public string mainaccount { get; set; }
        public long? objetoservicioID { get; set; }
        public int? orden { get; set; }
        public long pedidoservicioID { get; set; }
        public long? relacionobjetoservicioID { get; set; }
        public string serieid { get; set; }
        public long? tareaservicioID { get; set; }
        public int tipotransaccion { get; set; }
        public virtual tercero trabajador { get; set; }
        public string trabajadorID { get; set; }
        public string updating { get; set; }
        public decimal vrtotal { get; set; }
        public virtual articulo articulo { get; set; }
        public virtual categoriaproyecto categoriaproyecto { get; set; }
        public virtual gsobjetoservicio gsobjetoservicio { get; set; }
        public virtual gsrelacionobjetoservicio gsrelacionobjetoservicio { get; set; }
        public virtual gstareaservicio gstareaservicio { get; set; }
    }
}
