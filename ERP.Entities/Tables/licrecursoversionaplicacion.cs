using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licrecursoversionaplicacion of the licence database: a version (major, minor, build, revision) of an application (ERP.Lic.Applications) for a licence resource (licrecurso).</summary>
    public partial class licrecursoversionaplicacion
    {
        public int id { get; set; }
        public int? recursoID { get; set; }
        public int aplicacion { get; set; }
        public int vmayor { get; set; }
        public int vmenor { get; set; }
        public int vcompilacion { get; set; }
        public int vrevision { get; set; }
    }
}
