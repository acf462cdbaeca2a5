using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artvaloratributoarticulobase of the ERP database.</summary>
    public partial class artvaloratributoarticulobase
    {
        public int id { get; set; }
    }
}
