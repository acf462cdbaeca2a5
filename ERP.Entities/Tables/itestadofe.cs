/*
 * Row type for table itestadofe, keyed by an int id: one timestamped estadofe value with an
 * observation for a documento. A docnomicontratoID may also be given.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itestadofe of the ERP database.</summary>
    public partial class itestadofe
    {
        public int id { get; set; }
        public int? docnomicontratoID { get; set; }
        public int documentID { get; set; }
        /// <summary>
        /// estadofe is a short. The set of valid values is not defined in this class.
        /// </summary>
        public short estadofe { get; set; }
        public DateTime fechahora { get; set; }
        public string observac { get; set; }
        public virtual documento documento { get; set; }
    }
}
