using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsitreparapedidoservicio of the ERP database.</summary>
    public partial class gsitreparapedidoservicio
    {
        public int id { get; set; }
        public int? areasintomaID { get; set; }
        public int? condicionID { get; set; }
        public string descripcion { get; set; }
        public int? diagnosticoID { get; set; }
        public string gsareadiagnostico { get; set; }
        public string gsareasintoma { get; set; }
        public string gscondicion { get; set; }
        public string gsdiagnostico { get; set; }
        public string gsetapareparacion { get; set; }
        public string gsobjetoservicio { get; set; }
        public string gsrelacionobjetoservicio { get; set; }
        public string gsresolucion { get; set; }
        public int? resolucionID { get; set; }
        public int? trabajadorID { get; set; }
    }
}
