/*
 * Holds a grupoctas row: a string id, a clase, a series of string account IDs, timestamps, meses
 * and three decimal values, plus the group's ctasingredev rows. The ForeignKey attribute sits on
 * that collection, so Entity Framework reads grupoctasID as the key property on the ctasingredev
 * side. The collection starts as an empty set.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupoctas of the ERP database.</summary>
    public partial class grupoctas
    {
        public string id { get; set; }
        public string clase { get; set; }
        public string ctacesantiapagarID { get; set; }
        public string ctaconsumoID { get; set; }
        public string ctacostocomID { get; set; }
        public string ctacostovenID { get; set; }
        public string ctacostproID { get; set; }
        public string ctadevcompID { get; set; }
        public string ctainterescesantiapagarID { get; set; }
        public string ctainventID { get; set; }
        public string ctaipoconID { get; set; }
        public string ctaprimapagarID { get; set; }
        public string ctasalariopagarID { get; set; }
        public string ctaseparadID { get; set; }
        /// <summary>
        /// A plain string column; this class does not relate it to the ctasingredev collection
        /// below, despite the similar name.
        /// </summary>
        public string CtasIngreDevs { get; set; }
        public string ctavacacionpagarID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public bool inveperio { get; set; }
        public int meses { get; set; }
        public string nombre { get; set; }
        public decimal porcegas2 { get; set; }
        public decimal psalva { get; set; }
        public decimal vrsalva { get; set; }
        /// <summary>The group's income and sales-return accounts per VAT rate (table ctasingredev).</summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(ERP.Entities.ctasingredev.grupoctasID))]
        public virtual ICollection<ctasingredev> ctasingredev { get; set; } = new HashSet<ctasingredev>();
    }
}
