/*
 * Maps one row of the precio table: article, list and presentation identifiers, three nullable
 * value columns, validity dates and audit fields. It also holds a virtual articulo and a reference
 * to another precio row.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table precio of the ERP database.</summary>
    public partial class precio
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public decimal? cantidad { get; set; }
        public string creadopor { get; set; }
        public int empresaID { get; set; }
        public bool espos { get; set; }
        public DateTime factualizocosto { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        /// <summary>
        /// listprecio and listprecioID are both strings, so they can hold different values for the
        /// same row.
        /// </summary>
        public string listprecio { get; set; }
        public string listprecioID { get; set; }
        public string listprecioprincID { get; set; }
        public string modifipor { get; set; }
        public int precioTipoID { get; set; }
        public int? presentacionID { get; set; }
        public decimal putilidadauto { get; set; }
        public decimal putilidadauto2 { get; set; }
        public bool restric { get; set; }
        public string TargetOps { get; set; }
        /// <summary>
        /// valor, valormiva and valormivaincl are nullable decimals, so an unset price stays null
        /// instead of becoming zero.
        /// </summary>
        public decimal? valor { get; set; }
        public decimal? valormiva { get; set; }
        public decimal? valormivaincl { get; set; }
        public DateTime vigenciaFinal { get; set; }
        public DateTime vigenciaInicial { get; set; }
        public int? precioID { get; set; }
        public virtual articulo articulo { get; set; }
        /// <summary>
        /// precio1 is typed precio, so a row can chain to another row of the same table.
        /// </summary>
        public virtual precio precio1 { get; set; }
    }
}
