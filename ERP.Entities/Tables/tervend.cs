/*
 * Holds one tervend row that pairs a clienteID with a vendedorID; tercero.tervend_cliente gathers
 * these rows by clienteID, and predet is a bool on each row.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tervend of the ERP database.</summary>
    public partial class tervend
    {
        public int id { get; set; }
        public string clienteID { get; set; }
        public string terceroext { get; set; }
        public string vendedorID { get; set; }
        public bool predet { get; set; }
    }
}
