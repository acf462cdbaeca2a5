/*
 * Holds one seguimientoruta row: terceroID, vendedorID, fechahora, tipo, numero, origen,
 * observacion, an extraruta flag, a geocoordenadarv string and an optional rutavenprogramacion
 * link.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table seguimientoruta of the ERP database.</summary>
    public partial class seguimientoruta
    {
        public int id { get; set; }
        public int empresaID { get; set; }
        public bool extraruta { get; set; }
        public DateTime fechahora { get; set; }
        /// <summary>
        /// geocoordenadarv stays a single string, and this class does not parse it.
        /// </summary>
        public string geocoordenadarv { get; set; }
        public string numero { get; set; }
        public string observacion { get; set; }
        public string origen { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
        public string vendedorID { get; set; }
        /// <summary>
        /// Nullable, so a row need not reference any rutavenprogramacion.
        /// </summary>
        public int? rutavenprogramacionID { get; set; }
        public virtual rutavenprogramacion rutavenprogramacion { get; set; }
    }
}
