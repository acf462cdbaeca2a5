/*
 * Row type for table itcontabrela: links an itcontaborigenID to an itcontabafectadoID within one
 * documento.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itcontabrela of the ERP database.</summary>
    public partial class itcontabrela
    {
        public int id { get; set; }
        /// <summary>
        /// Both itcontab IDs are required ints with no navigation property.
        /// </summary>
        public int itcontabafectadoID { get; set; }
        public int itcontaborigenID { get; set; }
        public int documentID { get; set; }
        public virtual documento documento { get; set; }
    }
}
