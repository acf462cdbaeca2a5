using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsrelacionobjetoservicio of the ERP database.</summary>
    public partial class gsrelacionobjetoservicio
    {
        public int id { get; set; }
        public int activoID { get; set; }
        public string claveactivo { get; set; }
        public int? clienteID { get; set; }
        public string codigo { get; set; }
        public int direccionpostalservID { get; set; }
        public int empresaID { get; set; }
        public DateTime fechafin { get; set; }
        public DateTime fechainicio { get; set; }
        public int grupoobjetoservicioarticuloID { get; set; }
        public string grupoobjetoservicioarticuloRecidref { get; set; }
        public int grupoobjetoservicioequivalenteID { get; set; }
        public string grupoobjetoservicioequivalenteRecidref { get; set; }
        public string gspedidoservicioTrack { get; set; }
        public string idexterno { get; set; }
        public int? inventdimID { get; set; }
        public string lastsyncversion { get; set; }
        public string llaverela { get; set; }
        public string mainaccount { get; set; }
        public string nombre { get; set; }
        public int objetoservicioID { get; set; }
        public string observacion { get; set; }
        public string serie { get; set; }
        public string status { get; set; }
        public string tablarela { get; set; }
        public string updating { get; set; }
        public virtual cliente cliente { get; set; }
    }
}
