/*
 * Maps one row of the provart table with its provartdetalle collection and a virtual tercero
 * reference. It holds cost values and a range from fechadesde to fechahasta.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table provart of the ERP database.</summary>
    public partial class provart
    {
        public provart()
        {
            // The constructor starts the collection empty, so detail rows can be added at once.
            provartdetalles = new HashSet<provartdetalle>();
        }

        public int id { get; set; }
        public bool activo { get; set; }
        public string articuloID { get; set; }
        public DateTime fechadesde { get; set; }
        public DateTime fechahasta { get; set; }
        public string proveedorID { get; set; }
        public string refprovee { get; set; }
        public decimal vrcosto { get; set; }
        public decimal vrcostoflete { get; set; }
        public virtual ICollection<provartdetalle> provartdetalles { get; set; }
        public virtual tercero tercero { get; set; }
    }
}
