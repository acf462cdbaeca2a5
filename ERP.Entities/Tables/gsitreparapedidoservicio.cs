/*
 * Row type for table gsitreparapedidoservicio, keyed by an int id. It links one row to a service
 * object, an object relation and a service order, all three required. It can also point to a
 * symptom area, condition, diagnosis, diagnosis area, repair stage, resolution and worker, and
 * each of those IDs may be null.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsitreparapedidoservicio of the ERP database.</summary>
    public partial class gsitreparapedidoservicio
    {
        public int id { get; set; }
        public long? areasintomaID { get; set; }
        public long? condicionID { get; set; }
        public string descripcion { get; set; }
        public long? diagnosticoID { get; set; }
        public long? resolucionID { get; set; }
        public int? trabajadorID { get; set; }
        public long? areadiagnosticoID { get; set; }
        public long? etapareparacionID { get; set; }
        /// <summary>
        /// These three long IDs are non-nullable, so a new row left unset gets 0 in each of them.
        /// </summary>
        public long objetoservicioID { get; set; }
        public long pedidoservicioID { get; set; }
        public long relacionobjetoservicioID { get; set; }
        /// <summary>
        /// Each reference below sits beside its ID above. pedidoservicioID and trabajadorID have no
        /// reference here; gspedidoservicio reaches these rows through its
        /// gsitreparapedidoservicios collection instead.
        /// </summary>
        public virtual gsareadiagnostico gsareadiagnostico { get; set; }
        public virtual gsareasintoma gsareasintoma { get; set; }
        public virtual gscondicion gscondicion { get; set; }
        public virtual gsdiagnostico gsdiagnostico { get; set; }
        public virtual gsetapareparacion gsetapareparacion { get; set; }
        public virtual gsobjetoservicio gsobjetoservicio { get; set; }
        public virtual gsrelacionobjetoservicio gsrelacionobjetoservicio { get; set; }
        public virtual gsresolucion gsresolucion { get; set; }
    }
}
