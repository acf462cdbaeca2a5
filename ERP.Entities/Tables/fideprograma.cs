/*
 * Holds a fideprograma row with codigo, nombre and a facturapuntos flag, and exposes ccosto and
 * tercero navigations alongside the string ccostoID and clienteID properties.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table fideprograma of the ERP database.</summary>
    public partial class fideprograma
    {
        public int id { get; set; }
        public string ccostoID { get; set; }
        public string clienteID { get; set; }
        public string codigo { get; set; }
        public bool facturapuntos { get; set; }
        public string nombre { get; set; }
        public virtual ccosto ccosto { get; set; }
        public virtual tercero tercero { get; set; }
    }
}
