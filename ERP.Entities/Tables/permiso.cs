/*
 * Maps one row of the permiso table: crear, editar and eliminar flags, string identifiers and a
 * virtual usuario reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table permiso of the ERP database.</summary>
    public partial class permiso
    {
        public int id { get; set; }
        public bool crear { get; set; }
        public string datos { get; set; }
        public bool editar { get; set; }
        public bool eliminar { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        /// <summary>
        /// idrol and idusuario are strings held alongside the int usuarioID, and nothing here keeps
        /// idusuario and usuarioID consistent.
        /// </summary>
        public string idrol { get; set; }
        public string idusuario { get; set; }
        public string operacionID { get; set; }
        public int usuarioID { get; set; }
        public virtual usuario usuario { get; set; }
    }
}
