using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfctasperfilcontab of the ERP database.</summary>
    public partial class atfctasperfilcontab
    {
        public int id { get; set; }
        public int? grupoactivoID { get; set; }
        public virtual cuenta cuentacontrapartida { get; set; }
    }
}
