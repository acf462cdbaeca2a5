using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table conceptonov of the ERP database.</summary>
    public partial class conceptonov
    {
        public int id { get; set; }
        public int? docrelaID { get; set; }
        public decimal horas { get; set; }
        public decimal horasfiscal { get; set; }
        public string nota { get; set; }
    }
}
