/*
 * Row type for table itemscambio, keyed by an int id: a required quantity of one articuloID in one
 * bodegaID for a documentID. It declares no navigation properties.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itemscambio of the ERP database.</summary>
    public partial class itemscambio
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public decimal cantidad { get; set; }
        public int documentID { get; set; }
    }
}
