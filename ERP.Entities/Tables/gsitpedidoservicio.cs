using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsitpedidoservicio of the ERP database.</summary>
    public partial class gsitpedidoservicio
    {
        public int id { get; set; }
        public string articulo { get; set; }
        public string articuloID { get; set; }
        public decimal cantestimada { get; set; }
        public decimal cantidad { get; set; }
        public string categoriaproyecto { get; set; }
        public int? categoriaproyectoID { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public bool esReprogramacion { get; set; }
        public string gsobjetoservicio { get; set; }
        public string gstareaservicio { get; set; }
        public DateTime horaempezardespues { get; set; }
        public DateTime horaterminaantes { get; set; }
        public string IDARTICULO { get; set; }
        public string idexterno { get; set; }
        public int? inventdimID { get; set; }
        public string lastsyncversion { get; set; }
        public string lineaPV { get; set; }
        public string mainaccount { get; set; }
        public int objetoservicioID { get; set; }
        public int? orden { get; set; }
        public int pedidoservicioID { get; set; }
        public int relacionobjetoservicioID { get; set; }
        public int serieid { get; set; }
        public int tareaservicioID { get; set; }
        public string tipotransaccion { get; set; }
        public string trabajador { get; set; }
        public int trabajadorID { get; set; }
        public string updating { get; set; }
        public decimal vrtotal { get; set; }
        public virtual gspedidoservicio gspedidoservicio { get; set; }
        public virtual gsrelacionobjetoservicio gsrelacionobjetoservicio { get; set; }
    }
}
