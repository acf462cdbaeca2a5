using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table actividad of the ERP database: a CRM activity (subject, type, state, start) with the third party it concerns and the person in charge (both terceros).</summary>
    public partial class actividad
    {
        public int id { get; set; }
        public string asunto { get; set; }
        public string descripcion { get; set; }
        public string estado { get; set; }
        public DateTime fechainicio { get; set; }
        public DateTime? logfecreo { get; set; }
        public bool notificarporemail { get; set; }
        public string responsableID { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
    }
}
