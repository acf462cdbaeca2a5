using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>
    /// Table __trackentitiesdeleted of the ERP database: one row per deleted record of a synchronized
    /// table (tablename), stamped with eventdatetime; the deleted key is in the column of its type
    /// (idint, idbigint/idlong, idstr). The POS synchronization reads it to propagate deletions.
    /// </summary>
    public partial class __trackentitiesdeleted
    {
        public long id { get; set; }
        public string tablename { get; set; }
        public DateTime eventdatetime { get; set; }
        public int? idint { get; set; }
        public long? idbigint { get; set; }
        public long? idlong { get; set; }
        public string idstr { get; set; }
    }
}
