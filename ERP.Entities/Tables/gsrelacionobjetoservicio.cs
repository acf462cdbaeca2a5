/*
 * Row type for table gsrelacionobjetoservicio, keyed by a long id. It ties an objetoservicioID to
 * an optional client, postal address and date range. Every ID is a plain column with no navigation
 * property, so related rows have to be fetched separately.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsrelacionobjetoservicio of the ERP database.</summary>
    public partial class gsrelacionobjetoservicio
    {
        public long id { get; set; }
        public string activoID { get; set; }
        public string claveactivo { get; set; }
        public string cliente { get; set; }
        public string clienteID { get; set; }
        public string codigo { get; set; }
        public long? direccionpostalservID { get; set; }
        public int empresaID { get; set; }
        /// <summary>
        /// fechafin and fechainicio are both nullable, and nothing here checks that one comes
        /// before the other.
        /// </summary>
        public DateTime? fechafin { get; set; }
        public DateTime? fechainicio { get; set; }
        /// <summary>
        /// Each grupoobjetoservicio key comes as an ID and Recidref pair of non-nullable longs. All
        /// four default to 0 on a new instance.
        /// </summary>
        public long grupoobjetoservicioarticuloID { get; set; }
        public long grupoobjetoservicioarticuloRecidref { get; set; }
        public long grupoobjetoservicioequivalenteID { get; set; }
        public long grupoobjetoservicioequivalenteRecidref { get; set; }
        /// <summary>
        /// gspedidoservicioTrack is a string column, not a typed key to gspedidoservicio.
        /// </summary>
        public string gspedidoservicioTrack { get; set; }
        public long? idexterno { get; set; }
        public long inventdimID { get; set; }
        public int? lastsyncversion { get; set; }
        public string llaverela { get; set; }
        public string mainaccount { get; set; }
        public string nombre { get; set; }
        public long objetoservicioID { get; set; }
        public string observacion { get; set; }
        public string serie { get; set; }
        /// <summary>
        /// status and tablarela are plain ints. The set of valid values is not defined in this
        /// class.
        /// </summary>
        public int status { get; set; }
        public int tablarela { get; set; }
        public string updating { get; set; }
    }
}
