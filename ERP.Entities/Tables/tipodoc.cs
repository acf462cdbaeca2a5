/*
 * Holds one tipodoc row keyed by a string codigo. It carries numbering fields (consec, consecman,
 * prefijoresol, resoldesde, resolhasta), default ids such as bodegaID, fpagoID, listprecioID,
 * tareteID and vendedorID, many bool switches, and navigations to areadatos, two bodega entries,
 * fpago, listprecio and tarete.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tipodoc of the ERP database.</summary>
    public partial class tipodoc
    {
        public string codigo { get; set; }
        public bool aplicatasacambio { get; set; }
        public int? areadatosID { get; set; }
        public string bodegaID { get; set; }
        public bool bodegaitem { get; set; }
        public string ccostoID { get; set; }
        public string clasedoc { get; set; }
        /// <summary>
        /// consec is a decimal, not an int, so it can hold whole numbers beyond the int range;
        /// consecman is a separate bool beside it.
        /// </summary>
        public decimal consec { get; set; }
        public bool consecman { get; set; }
        public bool contabtr { get; set; }
        public bool costeoauto { get; set; }
        public string creadopor { get; set; }
        /// <summary>
        /// diasplazo and maxitems are nullable ints, so null means no value was set, which is not
        /// the same as 0.
        /// </summary>
        public int? diasplazo { get; set; }
        public int empresaID { get; set; }
        public string encabe1 { get; set; }
        public string encabe2 { get; set; }
        public string encabe3 { get; set; }
        public string encabe4 { get; set; }
        /// <summary>
        /// The only nullable bool on this class, so it has three states: true, false and null.
        /// </summary>
        public bool? eselectronica { get; set; }
        public DateTime fcreo { get; set; }
        public bool fechadocserv { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a tipodoc without a date here reads as DateTime.MinValue.
        /// </summary>
        public DateTime fechresol { get; set; }
        public bool forbodega { get; set; }
        public bool forfpago { get; set; }
        public bool forvende { get; set; }
        public string fpagoID { get; set; }
        public DateTime fupdate { get; set; }
        public bool inactivo { get; set; }
        public bool inveperio { get; set; }
        public bool ivaconsumo { get; set; }
        public bool listpreciofij { get; set; }
        public string listprecioID { get; set; }
        public bool lretefte { get; set; }
        public bool lreteica { get; set; }
        public bool lreteiva { get; set; }
        public bool maneserv { get; set; }
        public int? maxitems { get; set; }
        public string modo { get; set; }
        public bool noimpdoc { get; set; }
        public bool noiva { get; set; }
        public string nombre { get; set; }
        public bool nomodcosto { get; set; }
        public string piepagina { get; set; }
        public bool preconiva { get; set; }
        public string prefijoresol { get; set; }
        public bool recosteopermitido { get; set; }
        public bool remifactu { get; set; }
        /// <summary>
        /// resoldesde and resolhasta are strings, so comparing them orders them as text: '9' comes
        /// after '10'.
        /// </summary>
        public string resoldesde { get; set; }
        public string resoldian { get; set; }
        public string resolhasta { get; set; }
        public bool retiva { get; set; }
        public string subtipodoc { get; set; }
        public string tareteID { get; set; }
        public string tareteIvaID { get; set; }
        public string terceroID { get; set; }
        public string tipodocgrupoID { get; set; }
        public string tipotraslcuenta { get; set; }
        /// <summary>
        /// updprecioexclulistprecio is a string, while updprecioputil2 beside it is a bool.
        /// </summary>
        public string updprecioexclulistprecio { get; set; }
        public bool updprecioputil2 { get; set; }
        public string vendedorID { get; set; }
        /// <summary>
        /// areadatosID is nullable, so areadatos can be absent; the other navigations sit beside
        /// string ids that can be null.
        /// </summary>
        public virtual areadatos areadatos { get; set; }
        public virtual bodega bodega { get; set; }
        public virtual fpago fpago { get; set; }
        public virtual listprecio listprecio { get; set; }
        public virtual tarete tarete { get; set; }
        public bool aplicaivaasumido { get; set; }
        public bool retefuenteasumida { get; set; }
        public bool forbodega2 { get; set; }
        public string bodega2ID { get; set; }
        public string conceptoID { get; set; }
        /// <summary>
        /// A second bodega navigation beside bodega, so a tipodoc can reference two bodega rows at
        /// once, with bodega2ID and forbodega2 next to it.
        /// </summary>
        public virtual bodega bodega2 { get; set; }
    }
}
