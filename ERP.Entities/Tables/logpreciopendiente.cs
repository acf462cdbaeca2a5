/*
 * Maps one row of the logpreciopendiente table. It pairs an articuloID and listprecioID with
 * optional documentID, precioID and presentacionID values and decimal price values.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table logpreciopendiente of the ERP database.</summary>
    public partial class logpreciopendiente
    {
        public int id { get; set; }
        public bool aplazado { get; set; }
        public string articuloID { get; set; }
        public decimal costoaplicado { get; set; }
        public int? documentID { get; set; }
        public DateTime fechahora { get; set; }
        public string listprecioID { get; set; }
        public int? precioID { get; set; }
        /// <summary>
        /// The two new-price decimals are stored independently, and nothing here derives one from
        /// the other.
        /// </summary>
        public decimal preciomivanuevo { get; set; }
        public decimal precionuevo { get; set; }
        public int? presentacionID { get; set; }
        public decimal putilauto { get; set; }
        public bool restric { get; set; }
    }
}
