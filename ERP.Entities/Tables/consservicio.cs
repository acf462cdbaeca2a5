/*
 * Holds one consservicio row giving an articulo a cantidad and a valor, with an activo flag and an
 * optional contratocopID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table consservicio of the ERP database.</summary>
    public partial class consservicio
    {
        public int id { get; set; }
        public bool activo { get; set; }
        public decimal cantidad { get; set; }
        public int? contratocopID { get; set; }
        public decimal valor { get; set; }
        public string articuloID { get; set; }
        public virtual articulo articulo { get; set; }
    }
}
