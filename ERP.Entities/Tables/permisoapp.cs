/*
 * Maps one row of the permisoapp table: an int id, a string roleID and two timestamp columns.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table permisoapp of the ERP database.</summary>
    public partial class permisoapp
    {
        public int id { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string roleID { get; set; }
    }
}
