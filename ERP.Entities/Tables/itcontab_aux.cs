/*
 * Row type for table itcontab_aux, similar to itcontab. Here documentID is nullable, and there is
 * no @base or itcrelaordenfvid column. A ForeignKey attribute binds documento, which is a
 * documento_aux rather than a documento, to documentID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    /// <summary>Table itcontab_aux of the ERP database.</summary>
    public partial class itcontab_aux
    {
        public int id { get; set; }
        public int? docrelaID { get; set; }
        /// <summary>
        /// documentID is nullable here, while it is required in itcontab. Copying into itcontab
        /// needs a value for it.
        /// </summary>
        public int? documentID { get; set; }
        public string numdocr { get; set; }
        public string tdr { get; set; }
        public int? areadatosID { get; set; }
        public bool auto { get; set; }
        public decimal? base2 { get; set; }
        public decimal cantidad { get; set; }
        public string ccostoID { get; set; }
        public string costerror { get; set; }
        public decimal credito { get; set; }
        public string cuentaID { get; set; }
        public string cuotadocr { get; set; }
        public decimal debito { get; set; }
        public string detalle { get; set; }
        public int empresaID { get; set; }
        public int itemsID { get; set; }
        public int? itfpagoID { get; set; }
        public bool nodeduc { get; set; }
        public int orden { get; set; }
        public string ref1 { get; set; }
        public string ref2 { get; set; }
        public string ref3 { get; set; }
        public string terceroID { get; set; }
        public string tipoimpexogena { get; set; }
        public decimal valor { get; set; }
        public decimal? valorex { get; set; }
        /// <summary>
        /// This attribute ties the reference to documentID, so lines attach to documento_aux rows.
        /// There is no documentorela reference here.
        /// </summary>
        [ForeignKey(nameof(documentID))]
        public virtual documento_aux documento { get; set; }
        /// <summary>
        /// The tercero reference is bound to terceroID by the attribute.
        /// </summary>
        [ForeignKey(nameof(terceroID))]
        public virtual tercero tercero { get; set; }
    }
}
