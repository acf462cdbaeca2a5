using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfTipoTransaccion of the ERP database.</summary>
    public partial class atfTipoTransaccion
    {
        public int id { get; set; }
        public string Adicion { get; set; }
        public string Adquisicion { get; set; }
        public string DepreciacionAcumulada { get; set; }
        public string Modificacion { get; set; }
    }
}
