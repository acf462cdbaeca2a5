/*
 * Holds one coddian row with codigo, grupo, nombre and an optional formatoID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table coddian of the ERP database.</summary>
    public partial class coddian
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public int? formatoID { get; set; }
        public string grupo { get; set; }
        public string nombre { get; set; }
    }
}
