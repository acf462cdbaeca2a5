/*
 * Row type for table itart, keyed by an int id: one item line of a documento. It carries
 * quantities, prices, discounts, taxes and costs as decimal columns, along with references to
 * article, warehouse, cost center, price list, tax rate, catalogue, return cause and others. It
 * also owns a collection of itordcomprarelaitpedido rows. No value is computed here; every total
 * is stored as set by callers.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itart of the ERP database.</summary>
    public partial class itart
    {
        /// <summary>
        /// The collection starts as an empty HashSet, so relation rows can be added to a new line
        /// before it is saved, without a null check.
        /// </summary>
        public itart()
        {
            itordcomprarelaitpedidos_itordcompraID = new HashSet<itordcomprarelaitpedido>();
        }

        public int id { get; set; }
        public int? areadatosID { get; set; }
        /// <summary>
        /// articulobasevarianteID is a required long here, while it is nullable in itart_aux.
        /// </summary>
        public long articulobasevarianteID { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        /// <summary>
        /// cajas is nullable here but a required decimal in itart_aux. Copying from this class to
        /// itart_aux therefore needs a default, for example cajas ?? 0 turns null into 0.
        /// </summary>
        public decimal? cajas { get; set; }
        public decimal? cantcruza { get; set; }
        /// <summary>
        /// cantidad, cantidadoriginal, cantidadrecibe and cantidadsugerida are nullable, while
        /// cantidadpres and factorpres are required. Arithmetic on the nullable ones yields null
        /// when either operand is null.
        /// </summary>
        public decimal? cantidad { get; set; }
        public decimal? cantidadoriginal { get; set; }
        public decimal cantidadpres { get; set; }
        public decimal? cantidadrecibe { get; set; }
        public decimal? cantidadsugerida { get; set; }
        /// <summary>
        /// catalogoID is nullable here and required in itart_aux.
        /// </summary>
        public int? catalogoID { get; set; }
        /// <summary>
        /// causalcancelacion, estado and tipoit are shorts here, while itart_aux types estado and
        /// tipoit as int. Going from itart_aux back to itart needs an explicit cast, which
        /// overflows for values above 32767.
        /// </summary>
        public short causalcancelacion { get; set; }
        public int causalestadoID { get; set; }
        public string ccostoID { get; set; }
        /// <summary>
        /// costerror is an int? here, but a string in itcontab.
        /// </summary>
        public int? costerror { get; set; }
        public bool? cruzado { get; set; }
        public string ctasalidaID { get; set; }
        public string datosextra { get; set; }
        public bool? despachodirecto { get; set; }
        public string detalle { get; set; }
        /// <summary>
        /// Two document keys sit side by side: documentID is a required int and documentoID is a
        /// nullable int.
        /// </summary>
        public int documentID { get; set; }
        public int? documentoID { get; set; }
        public bool? especial { get; set; }
        public short estado { get; set; }
        public int estadofactuprog { get; set; }
        public string estadohistorico { get; set; }
        public int estadoproceso { get; set; }
        public decimal factorpres { get; set; }
        public DateTime fechaestado { get; set; }
        public DateTime fechsist { get; set; }
        public int? grupoimptoID { get; set; }
        public decimal imp_carteraiva { get; set; }
        /// <summary>
        /// itartpID is required and itartrID is optional. Both are plain ints with no navigation
        /// properties.
        /// </summary>
        public int itartpID { get; set; }
        public int? itartrID { get; set; }
        public string itfacdes { get; set; }
        public string itfacturares { get; set; }
        public decimal? iva { get; set; }
        public int? limiteidaplicado { get; set; }
        public string listprecioID { get; set; }
        public bool? noaplicarpromos { get; set; }
        public bool noiva { get; set; }
        public int orden { get; set; }
        public int? ordenpadre { get; set; }
        public bool origenreajustecosto { get; set; }
        public int originalID { get; set; }
        public bool? otroscostos { get; set; }
        /// <summary>
        /// pdto, pdto1, pdto2 and pdto3 are required decimals, while pdtoe is nullable.
        /// </summary>
        public decimal pdto { get; set; }
        public decimal pdto1 { get; set; }
        public decimal pdto2 { get; set; }
        public decimal pdto3 { get; set; }
        /// <summary>
        /// pdtoe is nullable here and also in itart_aux.
        /// </summary>
        public decimal? pdtoe { get; set; }
        public decimal peso { get; set; }
        public decimal piva { get; set; }
        public string presentacion { get; set; }
        public string productoID { get; set; }
        public string promosaplicadas { get; set; }
        public string ref1 { get; set; }
        public string ref2 { get; set; }
        public string ref3 { get; set; }
        public bool? separado { get; set; }
        public bool? sincfoxc { get; set; }
        public string tareterentaID { get; set; }
        public string tarivaID { get; set; }
        public short tipoit { get; set; }
        /// <summary>
        /// undsueltas, vrdtoglobal and vrtotalextranjero are nullable here but required in
        /// itart_aux, so copying to itart_aux needs a value such as ?? 0 for each.
        /// </summary>
        public decimal? undsueltas { get; set; }
        public decimal vrcosto { get; set; }
        public decimal vrcostototal { get; set; }
        public decimal vrcostototalrecalc { get; set; }
        public decimal vrdto { get; set; }
        public decimal? vrdtoglobal { get; set; }
        public decimal vribuaicui { get; set; }
        public decimal vrico { get; set; }
        public decimal vricouni { get; set; }
        public decimal? vringresoredepunto { get; set; }
        public decimal vriva { get; set; }
        /// <summary>
        /// VrNetoTotal is the only property cased this way. Code using it must match that exact
        /// case, because C# names are case-sensitive.
        /// </summary>
        public decimal VrNetoTotal { get; set; }
        public decimal vrprecio { get; set; }
        public decimal vrreteiva { get; set; }
        public decimal vrsubtotal { get; set; }
        public decimal vrtotal { get; set; }
        public decimal vrtotalconiva { get; set; }
        public decimal? vrtotalextranjero { get; set; }
        public decimal vrunit { get; set; }
        public decimal? vrunitextranjero { get; set; }
        public decimal? vrvalor1 { get; set; }
        public decimal? vrvalor2 { get; set; }
        public decimal? vrvalor3 { get; set; }
        public int? devolcausalID { get; set; }
        public int? itpedreladoccediID { get; set; }
        /// <summary>
        /// Each reference is reached through the matching ID above.
        /// </summary>
        public virtual areadatos areadatos { get; set; }
        public virtual artcatalogo artcatalogo { get; set; }
        /// <summary>
        /// articulo and producto both point to an articulo. The row also carries both articuloID
        /// and productoID strings.
        /// </summary>
        public virtual articulo articulo { get; set; }
        public virtual bodega bodega { get; set; }
        public virtual ccosto ccosto { get; set; }
        public virtual devolcausal devolcausal { get; set; }
        public virtual documento documento { get; set; }
        /// <summary>
        /// Relation rows for this line, created empty by the constructor.
        /// </summary>
        public virtual ICollection<itordcomprarelaitpedido> itordcomprarelaitpedidos_itordcompraID { get; set; }
        public virtual itpedreladoccedi itpedreladoccedi { get; set; }
        public virtual listprecio listprecio { get; set; }
        public virtual tariva tariva { get; set; }
        public virtual articulo producto { get; set; }
    }
}
