/*
 * Holds one vehiculo row: an int id, a placa string, a transportaID and an int capacicarga that
 * reads 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table vehiculo of the ERP database.</summary>
    public partial class vehiculo
    {
        public int id { get; set; }
        public int capacicarga { get; set; }
        public string placa { get; set; }
        public string transportaID { get; set; }
    }
}
