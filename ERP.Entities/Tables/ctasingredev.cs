/*
 * Holds one ctasingredev row linking a grupoctasID and tarivaID to an income account and a
 * devolution account.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ctasingredev of the ERP database.</summary>
    public partial class ctasingredev
    {
        public int id { get; set; }
        public string ctadevvenID { get; set; }
        public string ctaingreID { get; set; }
        public DateTime fupdate { get; set; }
        public string grupoctasID { get; set; }
        public string tarivaID { get; set; }
    }
}
