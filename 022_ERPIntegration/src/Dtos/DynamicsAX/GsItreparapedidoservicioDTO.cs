/*
 * Carries one repair line of a service order. It records the diagnosis, symptom, condition,
 * resolution, repair stage and worker, each as a nullable numeric ID paired with a string code. It
 * also holds optional creation and completion times. GsPedidoservicioDTO holds these lines in its
 * second collection.
 */
using System;

namespace ERP.Integration.Dtos.DynamicsAX
{
    public class GsItreparapedidoservicioDTO
    {
        public long id { get; set; }
        public int empresaID { get; set; }
        public long pedidoservicioID { get; set; }
        public long? idexterno { get; set; }
        public int orden { get; set; }
        /// <summary>
        /// Unlike in GsItpedidoservicioDTO, these two object IDs are not nullable, so an unset
        /// value reads as 0 rather than null.
        /// </summary>
        public long relacionobjetoservicioID { get; set; }
        public string serierelacionobjetoservicio { get; set; }
        public long objetoservicioID { get; set; }
        public string codigoobjetoservicio { get; set; }
        public long? etapareparacionID { get; set; }
        public string codigoetaparacion { get; set; }
        public long? areadiagnosticoID { get; set; }
        public string codigoareadiagnostico { get; set; }
        public long? diagnosticoID { get; set; }
        public string codigodiagnostico { get; set; }
        public long? sintomaID { get; set; }
        public string codigosintoma { get; set; }
        public long? areasintomaID { get; set; }
        public string codigoareasintoma { get; set; }
        public long? condicionID { get; set; }
        public string codigocondicion { get; set; }
        public string descripcion { get; set; }
        public long? resolucionID { get; set; }
        public string codigoresolucion { get; set; }
        public string trabajadorID { get; set; }
        public string codigotrabajador { get; set; }
        public DateTime? fechacreacion { get; set; }
        public DateTime? fechafinalizacion { get; set; }
    }
}
