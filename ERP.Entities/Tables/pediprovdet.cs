/*
 * Maps one row of the pediprovdet table: quantities, costs and limits as non-nullable decimals, an
 * optional pediprovID, and no navigation references.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pediprovdet of the ERP database.</summary>
    public partial class pediprovdet
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        /// <summary>
        /// cantidadpres and cantidadpressugerida are separate decimals, and nothing here copies one
        /// into the other.
        /// </summary>
        public decimal cantidadpres { get; set; }
        public decimal cantidadpressugerida { get; set; }
        public decimal cantpromvta { get; set; }
        public decimal cantventaneta { get; set; }
        public string datosextra { get; set; }
        public bool despachodirecto { get; set; }
        public decimal factorpres { get; set; }
        /// <summary>
        /// maximo and minimo are independent values, and nothing here checks that minimo is not
        /// above maximo.
        /// </summary>
        public decimal maximo { get; set; }
        public decimal minimo { get; set; }
        /// <summary>
        /// This ID is nullable, so a detail row can exist without a pediprovID value.
        /// </summary>
        public int? pediprovID { get; set; }
        public string presentacion { get; set; }
        public int presentaembalajeID { get; set; }
        public string proveedorID { get; set; }
        public decimal saldocant { get; set; }
        public decimal saldocantembalaje { get; set; }
        public string tarivafleteID { get; set; }
        public decimal vrcostoflete { get; set; }
        public decimal vrcostounit { get; set; }
    }
}
