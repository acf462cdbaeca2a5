/*
 * Maps one row of the licrecursoempresa table: three strings including cadenaconexiondb, an
 * optional recursoID and a virtual licrecurso reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licrecursoempresa of the ERP database.</summary>
    public partial class licrecursoempresa
    {
        public int id { get; set; }
        public string cadenaconexiondb { get; set; }
        public string descripcion { get; set; }
        public string seriallicencia { get; set; }
        public int? recursoID { get; set; }
        public virtual licrecurso licrecurso { get; set; }
    }
}
