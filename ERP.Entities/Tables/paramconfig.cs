/*
 * Maps one row of the paramconfig table: a string id with a string valor and two timestamp
 * columns.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table paramconfig of the ERP database.</summary>
    public partial class paramconfig
    {
        public string id { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string valor { get; set; }
    }
}
