using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table periodonomi of the ERP database.</summary>
    public partial class periodonomi
    {
        public int id { get; set; }
        public decimal diasapagar { get; set; }
        public DateTime fechafin { get; set; }
        public DateTime fechainicio { get; set; }
        public string finaño { get; set; }
        public string finmes { get; set; }
        public string inicioaño { get; set; }
        public string iniciomes { get; set; }
        public string numeroperiodo { get; set; }
        public string periocidadnominaID { get; set; }
    }
}
