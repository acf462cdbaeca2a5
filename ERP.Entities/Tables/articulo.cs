/*
 * Maps the articulo table: identifiers and codes, names, classification keys, tax and cost data,
 * dimensions and weight, validity dates and flags, and navigation properties to related rows. The
 * constructor and a property initialiser start all four collections as empty HashSets. Code can
 * therefore add presentations, loyalty programs, supplier links and kit components to a new
 * article without checking for null.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table articulo of the ERP database.</summary>
    public partial class articulo
    {
        /// <summary>
        /// The constructor runs before any object initialiser, so a caller that sets these
        /// collections in an initialiser replaces the empty sets instead of adding to them.
        /// </summary>
        public articulo()
        {
            presentaciones = new HashSet<presentacion>();
            productloyaltyprograms = new HashSet<productloyaltyprogram>();
            provarts = new HashSet<provart>();
        }

        /// <summary>
        /// id is the string key. articuloID, articuloPadreID, articuloTipoID, articulobaseID and
        /// productoID are separate fields with their own types.
        /// </summary>
        public string id { get; set; }
        public decimal alto { get; set; }
        public bool altocosto { get; set; }
        public decimal ancho { get; set; }
        public string anexo { get; set; }
        public string anexo2 { get; set; }
        /// <summary>
        /// This is nullable and sits beside the articulobase navigation, so an article need not
        /// have a base article.
        /// </summary>
        public long? articulobaseID { get; set; }
        public int articuloClaseTextilID { get; set; }
        public DateTime articuloFechaIni { get; set; }
        public string articuloID { get; set; }
        public int articuloPadreID { get; set; }
        public int articuloTipoID { get; set; }
        /// <summary>The components of the article when it is a kit (artkit rows whose kitID is this article).</summary>
        public virtual ICollection<artkit> artkits_kitID { get; set; } = new HashSet<artkit>();
        public bool caduca { get; set; }
        public string campoLibre6 { get; set; }
        public decimal cantpeso { get; set; }
        public string categoria { get; set; }
        public string ccostoID { get; set; }
        public string clasepremio { get; set; }
        public string codbarra { get; set; }
        public string codigo { get; set; }
        public string codigo2 { get; set; }
        public string codigoext { get; set; }
        public string color { get; set; }
        /// <summary>
        /// costo, ultcosto, valor, sugerido and sugeridop are separate non-nullable decimals;
        /// nothing in this class keeps them consistent.
        /// </summary>
        public decimal costo { get; set; }
        public string creadopor { get; set; }
        public string detalle { get; set; }
        public int empresaID { get; set; }
        public int entidadderivada { get; set; }
        public bool esbonovalor { get; set; }
        /// <summary>
        /// esplural is a bool?, so it has three states: true, false or null.
        /// </summary>
        public bool? esplural { get; set; }
        public decimal factorpeso { get; set; }
        public bool facturarconpreciokit { get; set; }
        public DateTime fcreo { get; set; }
        /// <summary>
        /// fechafinvig and fechainivig are non-nullable, so when unset they read DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime fechafinvig { get; set; }
        public DateTime fechainivig { get; set; }
        public DateTime fupdate { get; set; }
        public int? genero { get; set; }
        public string grupoctasID { get; set; }
        public string grupoID { get; set; }
        public int? grupoimptoID { get; set; }
        public decimal impoconsumo { get; set; }
        public bool inactivo { get; set; }
        public string LINBENCOD { get; set; }
        public string lineaID { get; set; }
        public string listprecio { get; set; }
        public string marcaID { get; set; }
        public bool nocosteauto { get; set; }
        public string nombre { get; set; }
        public string nombrecorto { get; set; }
        public string nombrepres { get; set; }
        public string obsgarantia { get; set; }
        public bool permitedevol { get; set; }
        public decimal peso { get; set; }
        public string productoID { get; set; }
        public decimal profundidad { get; set; }
        public string refagru { get; set; }
        public string referencia { get; set; }
        public string refprovee { get; set; }
        public string subgrupo { get; set; }
        public decimal sugerido { get; set; }
        public decimal sugeridop { get; set; }
        public virtual tarete tarete { get; set; }
        public string tareterentaID { get; set; }
        public string TargetOps { get; set; }
        public string tarivaID { get; set; }
        public string tipo { get; set; }
        public string ubica { get; set; }
        public decimal ultcosto { get; set; }
        public string unidad { get; set; }
        public decimal valor { get; set; }
        public decimal volumen { get; set; }
        public decimal vrunitibua { get; set; }
        public virtual articulobase articulobase { get; set; }
        public virtual ccosto ccosto { get; set; }
        public virtual grupo grupo { get; set; }
        public virtual grupoctas grupoctas { get; set; }
        public virtual grupoimpto grupoimpto { get; set; }
        public virtual linea linea { get; set; }
        public virtual marca marca { get; set; }
        public virtual ICollection<presentacion> presentaciones { get; set; }
        public virtual ICollection<productloyaltyprogram> productloyaltyprograms { get; set; }
        /// <summary>
        /// producto is typed articulo, so it points at a row of this same table.
        /// </summary>
        public virtual articulo producto { get; set; }
        public virtual ICollection<provart> provarts { get; set; }
        public virtual tariva tariva { get; set; }
    }
}
