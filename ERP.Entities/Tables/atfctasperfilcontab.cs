using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfctasperfilcontab of the ERP database: the account of a fixed-asset profile for one
    /// transaction type (atfTipoTransaccion) and asset group (none: the default row), with its counter-account.</summary>
    public partial class atfctasperfilcontab
    {
        public int id { get; set; }
        public int atfperfilcontabID { get; set; }
        public int tipotransac { get; set; }
        public int? grupoactivoID { get; set; }
        public string cuentaID { get; set; }
        public string cuentacontrapartidaID { get; set; }
        public virtual cuenta cuentacontrapartida { get; set; }
        public virtual atfperfilcontab atfperfilcontab { get; set; }
    }
}
