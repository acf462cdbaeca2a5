/*
 * Holds one tmpinventario row keyed by a string codigo, with descriptions, grupo, linea and marca
 * ids and names, a nullable saldo, ten valorventa values, bonificacion fields and a
 * maxporcendtopermitido decimal.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmpinventario of the ERP database.</summary>
    public partial class tmpinventario
    {
        public string codigo { get; set; }
        public string ccostoID { get; set; }
        public string codigo2 { get; set; }
        public string descripcion { get; set; }
        public string descripcion2 { get; set; }
        public string detalle { get; set; }
        public string grupoID { get; set; }
        public string lineaID { get; set; }
        public string marcaID { get; set; }
        public string nombrepres { get; set; }
        public string nomlinea { get; set; }
        public string nommarca { get; set; }
        public string observacion { get; set; }
        /// <summary>
        /// pesot is a string, so any arithmetic on it needs a parse first.
        /// </summary>
        public string pesot { get; set; }
        /// <summary>
        /// saldo is the only nullable decimal here; the valorventa and bonificacion fields read 0
        /// when unset.
        /// </summary>
        public decimal? saldo { get; set; }
        public string tarivaID { get; set; }
        public string tipo_inv { get; set; }
        /// <summary>
        /// valorventa1 to valorventa10 are separate properties rather than a list, and sku and
        /// codbar sit between valorventa3 and valorventa4, so code that walks them by number has to
        /// map each number to its property.
        /// </summary>
        public decimal valorventa1 { get; set; }
        public decimal valorventa2 { get; set; }
        public decimal valorventa3 { get; set; }
        public string sku { get; set; }
        public string codbar { get; set; }
        public decimal valorventa4 { get; set; }
        public decimal valorventa5 { get; set; }
        public decimal valorventa6 { get; set; }
        public decimal valorventa7 { get; set; }
        public decimal valorventa8 { get; set; }
        public decimal valorventa9 { get; set; }
        public decimal valorventa10 { get; set; }
        public decimal bonificacion1 { get; set; }
        public decimal bonificacion2 { get; set; }
        /// <summary>
        /// fvencimientoboni1, fvencimientoboni2 and fvenciobserva are strings, so nothing here
        /// checks them as dates.
        /// </summary>
        public string fvencimientoboni1 { get; set; }
        public string fvencimientoboni2 { get; set; }
        public decimal bonificacion3 { get; set; }
        public decimal porcebonificacion3 { get; set; }
        public decimal maxporcendtopermitido { get; set; }
        public string fvenciobserva { get; set; }
        /// <summary>
        /// permitemodprecio is a string, not a bool.
        /// </summary>
        public string permitemodprecio { get; set; }
    }
}
