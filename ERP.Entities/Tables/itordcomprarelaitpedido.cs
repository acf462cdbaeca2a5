/*
 * Link row in which each instance pairs one itordcompraID with one itpedID under its own int key.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itordcomprarelaitpedido of the ERP database.</summary>
    public partial class itordcomprarelaitpedido
    {
        public int id { get; set; }
        public int itordcompraID { get; set; }
        public int itpedID { get; set; }
    }
}
