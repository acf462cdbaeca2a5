/*
 * Holds one rutaentrega row: a clienteID, an fcrea timestamp, a decimal orden and an int
 * planillas.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table rutaentrega of the ERP database.</summary>
    public partial class rutaentrega
    {
        public int id { get; set; }
        public string clienteID { get; set; }
        public DateTime fcrea { get; set; }
        /// <summary>
        /// orden is a decimal, so it can hold values between whole numbers, such as 1.5.
        /// </summary>
        public decimal orden { get; set; }
        public int planillas { get; set; }
    }
}
