/*
 * Describes one party record, a Tercero, as a persistence entity with many scalar columns and
 * navigation properties to related rows. Each column carries validation attributes that cap string
 * lengths or mark a value as required. Required and EmailAddress messages come from the
 * DataAnnotationLocalization resource type, while each Display name is a plain key of the form
 * tercero_xxx. Several 20-character string properties (Idpadre, BancofId, RepvendId, SupervisorId)
 * share the size of the Id key, and collection navigations of Tercero sit beside them, so a record
 * can refer to other records of the same class. The constructor is the only code: it fills
 * defaults for required values and creates the child collections, so a new instance is usable
 * before anything is loaded.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Resources;
using Fennetix.Licensing.Constants;

namespace Fennetix.Licensing.Entities
{
    /// <summary>
    /// Apart from the constructor, every rule lives in attributes on the properties. Changing a
    /// limit therefore means editing the attributes on that property, keeping StringLength and
    /// MaxLength equal so validation and column size agree.
    /// </summary>
    public class Tercero
    {
        /// <summary>
        /// String primary key of at most 20 characters; Required also rejects null, empty or
        /// whitespace-only text. The constructor sets it to "1", so a caller must give each new
        /// record its own Id before saving, because two new instances left at the default share one
        /// key.
        /// </summary>
        [Key]
        [Column(Order=1)]
        [StringLength(20)]
        [MaxLength(20)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_id")]
        public string Id { get; set; }

        /// <summary>
        /// Optional, so null passes validation. Its 20-character limit equals Id's, so any Id fits
        /// here, as it does in BancofId, RepvendId and SupervisorId.
        /// </summary>
        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_idpadre")]
        public string Idpadre { get; set; }

        /// <summary>
        /// Two characters at most, and no default is set, so it stays null on a new instance.
        /// </summary>
        [StringLength(2)]
        [MaxLength(2)]
        [Display(Name = "tercero_claseid")]
        public string Claseid { get; set; }

        /// <summary>
        /// Outside code can read this but cannot assign it, because the setter is private and the
        /// constructor never writes it. It is therefore null on a new instance and gets a value
        /// only through that private setter.
        /// </summary>
        [StringLength(40)]
        [MaxLength(40)]
        [Display(Name = "tercero_claseter")]
        public string Claseter { get; private set; }

        /// <summary>
        /// A non-nullable bool always holds true or false, so Required has nothing to reject here.
        /// The constructor's false is what a new record carries, and the same holds for every
        /// required bool below.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_inactivo")]
        public bool Inactivo { get; set; }

        /// <summary>
        /// Single character at most; longer text fails both the StringLength and the MaxLength
        /// check.
        /// </summary>
        [StringLength(1)]
        [MaxLength(1)]
        [Display(Name = "tercero_digver")]
        public string Digver { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_perjuridic")]
        public bool Perjuridic { get; set; }

        [StringLength(100)]
        [MaxLength(100)]
        [Display(Name = "tercero_nombrec")]
        public string Nombrec { get; set; }

        /// <summary>
        /// Read-only from outside like Claseter: the setter is private and the constructor leaves
        /// it null.
        /// </summary>
        [StringLength(563)]
        [MaxLength(563)]
        [Display(Name = "tercero_nombrecompleto")]
        public string Nombrecompleto { get; private set; }
        
        /// <summary>
        /// Required keeps AllowEmptyStrings at its default of false, so the constructor's "" and
        /// whitespace-only text both fail validation. A caller must set a name of 1 to 500
        /// characters before the record validates.
        /// </summary>
        [StringLength(500)]
        [MaxLength(500)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_nombre")]
        public string Nombre { get; set; }

        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_nombre2")]
        public string Nombre2 { get; set; }

        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_apellido1")]
        public string Apellido1 { get; set; }

        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_apellido2")]
        public string Apellido2 { get; set; }

        [StringLength(250)]
        [MaxLength(250)]
        [Display(Name = "tercero_direccion")]
        public string Direccion { get; set; }

        [StringLength(250)]
        [MaxLength(250)]
        [Display(Name = "tercero_direccion2")]
        public string Direccion2 { get; set; }

        /// <summary>
        /// Eight characters at most, the same limit as CiudadId below.
        /// </summary>
        [StringLength(8)]
        [MaxLength(8)]
        [Display(Name = "tercero_barrioID")]
        public string BarrioId { get; set; }

        [StringLength(8)]
        [MaxLength(8)]
        [Display(Name = "tercero_ciudadID")]
        public string CiudadId { get; set; }

        [StringLength(80)]
        [MaxLength(80)]
        [Display(Name = "tercero_telefono")]
        public string Telefono { get; set; }

        [StringLength(80)]
        [MaxLength(80)]
        [Display(Name = "tercero_telefono2")]
        public string Telefono2 { get; set; }

        [StringLength(90)]
        [MaxLength(90)]
        [Display(Name = "tercero_movil")]
        public string Movil { get; set; }

        /// <summary>
        /// A null address passes the EmailAddress check, so the field stays optional, and only
        /// non-null text is checked for shape, with the localized EmailAddress_Field message on
        /// failure. MaxLength is listed before StringLength here, which changes nothing: both cap
        /// the text at 90 characters.
        /// </summary>
        [MaxLength(90)]
        [StringLength(90)]
        [Display(Name = "tercero_email")]
        [EmailAddress(ErrorMessageResourceName = "EmailAddress_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        public string Email { get; set; }

        [StringLength(15)]
        [MaxLength(15)]
        [Display(Name = "tercero_codigo")]
        public string Codigo { get; set; }

        [StringLength(30)]
        [MaxLength(30)]
        [Display(Name = "tercero_encargado")]
        public string Encargado { get; set; }

        /// <summary>
        /// MaxLength with no argument means the largest length the store allows rather than a fixed
        /// cap. Datosextra, by contrast, carries no length attribute at all.
        /// </summary>
        [MaxLength]
        [Display(Name = "tercero_observa")]
        public string Observa { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_escliente")]
        public bool Escliente { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esproveedor")]
        public bool Esproveedor { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esvendedor")]
        public bool Esvendedor { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esasociado")]
        public bool Esasociado { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esempleado")]
        public bool Esempleado { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esbanco")]
        public bool Esbanco { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_espcliente")]
        public bool Espcliente { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_escobrador")]
        public bool Escobrador { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_escomision")]
        public bool Escomision { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_essalud")]
        public bool Essalud { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_espension")]
        public bool Espension { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esriesgo")]
        public bool Esriesgo { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_escaja")]
        public bool Escaja { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_escesantia")]
        public bool Escesantia { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esasegura")]
        public bool Esasegura { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_espatronal")]
        public bool Espatronal { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esuniofi")]
        public bool Esuniofi { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_estranspor")]
        public bool Estranspor { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_exasociado")]
        public bool Exasociado { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esbenefi")]
        public bool Esbenefi { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esingotter")]
        public bool Esingotter { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_essucursal")]
        public bool Essucursal { get; set; }

        /// <summary>
        /// Like the other required bools, it starts false in the constructor and validation never
        /// rejects it.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_retefte")]
        public bool Retefte { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_autorete")]
        public bool Autorete { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_retetodo")]
        public bool Retetodo { get; set; }

        /// <summary>
        /// One character at most and optional; which codes are meaningful is not checked in this
        /// class.
        /// </summary>
        [StringLength(1)]
        [MaxLength(1)]
        [Display(Name = "tercero_regimen")]
        public string Regimen { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_grancontr")]
        public bool Grancontr { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_noiva")]
        public bool Noiva { get; set; }

        /// <summary>
        /// Three characters at most, the same size as RetefteventaId and ReteftecompraId.
        /// </summary>
        [StringLength(3)]
        [MaxLength(3)]
        [Display(Name = "tercero_taricaID")]
        public string TaricaId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_entidadestatal")]
        public bool Entidadestatal { get; set; }

        [StringLength(10)]
        [MaxLength(10)]
        [Display(Name = "tercero_codcgn")]
        public string Codcgn { get; set; }

        /// <summary>
        /// Nullable, so a record can have no value here. The constructor leaves it unset, as it
        /// does Fechar and Fupdate.
        /// </summary>
        [Display(Name = "tercero_nacio")]
        public DateTime? Nacio { get; set; }

        /// <summary>
        /// The constructor gives this a fixed default string; see the constructor for how that
        /// value is stored.
        /// </summary>
        [StringLength(25)]
        [MaxLength(25)]
        [Display(Name = "tercero_creadopor")]
        public string Creadopor { get; set; }

        [Display(Name = "tercero_fcreo")]
        public DateTime? Fcreo { get; set; }

        [StringLength(25)]
        [MaxLength(25)]
        [Display(Name = "tercero_modifipor")]
        public string Modifipor { get; set; }

        [Display(Name = "tercero_fupdate")]
        public DateTime? Fupdate { get; set; }

        /// <summary>
        /// Row-version column. Timestamp marks the value as generated by the store, and
        /// ConcurrencyCheck makes an update or delete compare it with the value read earlier. If
        /// the row changed in between, the update matches no row and the save reports a concurrency
        /// conflict. The constructor leaves it null, so callers should not set it themselves.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [MaxLength(8)]
        [Display(Name = "tercero_versionfila")]
        public byte[] Versionfila { get; set; }

        [Display(Name = "tercero_fechar")]
        public DateTime? Fechar { get; set; }

        [StringLength(1)]
        [MaxLength(1)]
        [Display(Name = "tercero_sexo")]
        public string Sexo { get; set; }

        [StringLength(100)]
        [MaxLength(100)]
        [Display(Name = "tercero_sitioweb")]
        public string Sitioweb { get; set; }

        /// <summary>
        /// Required bool like the others; the constructor sets it to false.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esempresa")]
        public bool Esempresa { get; set; }

        [StringLength(13)]
        [MaxLength(13)]
        [Display(Name = "tercero_codtarjeta")]
        public string Codtarjeta { get; set; }

        [StringLength(4)]
        [MaxLength(4)]
        [Display(Name = "tercero_condipagoID")]
        public string CondipagoId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esparafiscal")]
        public bool Esparafiscal { get; set; }

        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_supervisorID")]
        public string SupervisorId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_nodatacred")]
        public bool Nodatacred { get; set; }

        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_repvendID")]
        public string RepvendId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esrepvend")]
        public bool Esrepvend { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_eschequeador")]
        public bool Eschequeador { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esseparador")]
        public bool Esseparador { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esvehiculo")]
        public bool Esvehiculo { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_eschequeadorund")]
        public bool Eschequeadorund { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esseparadorund")]
        public bool Esseparadorund { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_essupervisor")]
        public bool Essupervisor { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esauxsurtidor")]
        public bool Esauxsurtidor { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esauxmovmto")]
        public bool Esauxmovmto { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esauxrecibo")]
        public bool Esauxrecibo { get; set; }

        /// <summary>
        /// Required on a non-nullable decimal never rejects anything, and the constructor starts it
        /// at 0.0M.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_factorprecio")]
        public Decimal Factorprecio { get; set; }

        /// <summary>
        /// Plain text of at most 50 characters; its format is not checked here.
        /// </summary>
        [StringLength(50)]
        [MaxLength(50)]
        [Display(Name = "tercero_geocoordenadas")]
        public string Geocoordenadas { get; set; }

        [StringLength(50)]
        [MaxLength(50)]
        [Display(Name = "tercero_mentrega")]
        public string Mentrega { get; set; }

        [StringLength(4)]
        [MaxLength(4)]
        [Display(Name = "tercero_actieconID")]
        public string ActieconId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_escontacto")]
        public bool Escontacto { get; set; }

        [StringLength(5)]
        [MaxLength(5)]
        [Display(Name = "tercero_int_torr_bloq")]
        public string IntTorrBloq { get; set; }

        [StringLength(5)]
        [MaxLength(5)]
        [Display(Name = "tercero_casa_apart")]
        public string CasaApart { get; set; }

        [StringLength(60)]
        [MaxLength(60)]
        [Display(Name = "tercero_edificio_conjunto")]
        public string EdificioConjunto { get; set; }

        [StringLength(250)]
        [MaxLength(250)]
        [Display(Name = "tercero_comollegar")]
        public string Comollegar { get; set; }

        [StringLength(250)]
        [MaxLength(250)]
        [Display(Name = "tercero_comollegar2")]
        public string Comollegar2 { get; set; }

        [StringLength(4)]
        [MaxLength(4)]
        [Display(Name = "tercero_actiecon")]
        public string Actiecon { get; set; }

        [StringLength(20)]
        [MaxLength(20)]
        [Display(Name = "tercero_bancofID")]
        public string BancofId { get; set; }

        /// <summary>
        /// Required and at most one character long. The constructor's "A" meets both rules, so a
        /// new record validates on this field without the caller setting it.
        /// </summary>
        [StringLength(1)]
        [MaxLength(1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_tipoctabanco")]
        public string Tipoctabanco { get; set; }

        [StringLength(30)]
        [MaxLength(30)]
        [Display(Name = "tercero_ctabancaria")]
        public string Ctabancaria { get; set; }

        /// <summary>
        /// Required on an int never rejects a value, so the constructor's 0 passes validation like
        /// any other number.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_empresaID")]
        public int EmpresaId { get; set; }

        /// <summary>
        /// Always holds a number, 0 by default, unlike the nullable TercerobaseId below.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_idx")]
        public long Idx { get; set; }

        /// <summary>
        /// Nullable long, so a record may carry no value here; the constructor leaves it null.
        /// </summary>
        [Display(Name = "tercero_tercerobaseID")]
        public long? TercerobaseId { get; set; }

        [StringLength(10)]
        [MaxLength(10)]
        [Display(Name = "tercero_postcode")]
        public string Postcode { get; set; }

        /// <summary>
        /// No length or required attribute, so validation accepts any text or null here.
        /// </summary>
        [Display(Name = "tercero_datosextra")]
        public string Datosextra { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esvendedorexterno")]
        public bool Esvendedorexterno { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esarrendatario")]
        public bool Esarrendatario { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esaccionista")]
        public bool Esaccionista { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_usafacturaelectronica")]
        public bool Usafacturaelectronica { get; set; }

        /// <summary>
        /// Int16 with a constructor default of 0; Required cannot reject a short, so any value in
        /// -32768..32767 passes.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_tiponotificacionfacturaelectronica")]
        public Int16 Tiponotificacionfacturaelectronica { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_esproveedortecnologico")]
        public bool Esproveedortecnologico { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_regimensimpletributacion")]
        public bool Regimensimpletributacion { get; set; }

        /// <summary>
        /// Non-nullable, unlike Fcreo. It is always set, because the constructor stamps it with the
        /// time of construction.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_fechacreacion")]
        public DateTime Fechacreacion { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
        [Display(Name = "tercero_sumaricobaseretfte")]
        public bool Sumaricobaseretfte { get; set; }

        /// <summary>
        /// Four characters at most, the same size as CondipagoId.
        /// </summary>
        [StringLength(4)]
        [MaxLength(4)]
        [Display(Name = "tercero_proveecondipagoID")]
        public string ProveecondipagoId { get; set; }

        [StringLength(3)]
        [MaxLength(3)]
        [Display(Name = "tercero_retefteventaID")]
        public string RetefteventaId { get; set; }

        [StringLength(3)]
        [MaxLength(3)]
        [Display(Name = "tercero_reteftecompraID")]
        public string ReteftecompraId { get; set; }

        #region Navegación

        /// <summary>
        /// Virtual, so a generated subclass can override the getter to load the related row on
        /// first access. Single-row navigations like this one stay null after construction, unlike
        /// the collections.
        /// </summary>
        public virtual Cliente Cliente { get; set; }
        /// <summary>
        /// Collections of other Tercero rows. The constructor starts each as an empty List, so
        /// callers can add related records without a null check.
        /// </summary>
        public virtual ICollection<Tercero> Terceroes_BancofId { get; set; }
        public virtual ICollection<Tercero> Terceroes_Idpadre { get; set; }
        public virtual ICollection<Tercero> Terceroes_RepvendId { get; set; }
        public virtual ICollection<Tercero> Terceroes_SupervisorId { get; set; }
        /// <summary>
        /// Also starts as an empty List in the constructor.
        /// </summary>
        public virtual ICollection<UserAccount> UserAccounts { get; set; }
        public virtual Ciudad Ciudad { get; set; }
        /// <summary>
        /// Single Tercero reference, left null by the constructor like the other single navigations
        /// below.
        /// </summary>
        public virtual Tercero Bancof { get; set; }
        public virtual Tercero Tercero_Idpadre { get; set; }
        public virtual Tercero Tercero_RepvendId { get; set; }
        public virtual Tercero Tercero_SupervisorId { get; set; }
        /// <summary>
        /// Left null by the constructor; TercerobaseId may be null as well.
        /// </summary>
        public virtual Tercerobase Tercerobase { get; set; }

        #endregion

        /// <summary>
        /// Gives required values and the collections their starting state. Optional strings,
        /// nullable dates and single navigations are left at null.
        /// </summary>
        public Tercero()
        {
            // Shared default key: every new instance starts with Id "1" until a caller replaces
            // it.
            this.Id = "1";
            this.Inactivo = false;
            this.Perjuridic = false;
            // An empty name that fails Required validation on purpose until a real name is set.
            this.Nombre = "";
            this.Escliente = false;
            this.Esproveedor = false;
            this.Esvendedor = false;
            this.Esasociado = false;
            this.Esempleado = false;
            this.Esbanco = false;
            this.Espcliente = false;
            this.Escobrador = false;
            this.Escomision = false;
            this.Essalud = false;
            this.Espension = false;
            this.Esriesgo = false;
            this.Escaja = false;
            this.Escesantia = false;
            this.Esasegura = false;
            this.Espatronal = false;
            this.Esuniofi = false;
            this.Estranspor = false;
            this.Exasociado = false;
            this.Esbenefi = false;
            this.Esingotter = false;
            this.Essucursal = false;
            this.Retefte = false;
            this.Autorete = false;
            this.Retetodo = false;
            this.Grancontr = false;
            this.Noiva = false;
            this.Entidadestatal = false;
            // Assigned as literal text; C# does not evaluate it, so the property holds exactly
            // these characters until something replaces them.
            this.Creadopor = "suser_sname()";
            // Local time taken when the object is built, not when it is saved. Fechacreacion reads
            // the clock again later, so the two values can differ by a few ticks, for example
            // 10:00:00.0000001 against 10:00:00.0000003.
            this.Fcreo = DateTime.Now;
            this.Esempresa = false;
            this.Esparafiscal = false;
            // The only bool the constructor sets to true; all the others start false.
            this.Nodatacred = true;
            this.Esrepvend = false;
            this.Eschequeador = false;
            this.Esseparador = false;
            this.Esvehiculo = false;
            this.Eschequeadorund = false;
            this.Esseparadorund = false;
            this.Essupervisor = false;
            this.Esauxsurtidor = false;
            this.Esauxmovmto = false;
            this.Esauxrecibo = false;
            // The M suffix makes the literal a decimal, so no conversion from double takes place.
            this.Factorprecio = 0.0M;
            this.Escontacto = false;
            // One-character default that satisfies both the Required check and the length limit of
            // 1.
            this.Tipoctabanco = "A";
            this.EmpresaId = 0;
            this.Idx = 0;
            this.Esvendedorexterno = false;
            this.Esarrendatario = false;
            this.Esaccionista = false;
            this.Usafacturaelectronica = false;
            this.Tiponotificacionfacturaelectronica = 0;
            this.Esproveedortecnologico = false;
            this.Regimensimpletributacion = false;
            // Non-nullable creation stamp, read from the clock after Fcreo with the same
            // local-time DateTime.Now.
            this.Fechacreacion = DateTime.Now;
            this.Sumaricobaseretfte = false;
            // Each collection gets its own empty List, so instances never share a list and adding
            // to one does not affect another.
            this.Terceroes_BancofId = new List<Tercero>();
            this.Terceroes_Idpadre = new List<Tercero>();
            this.Terceroes_RepvendId = new List<Tercero>();
            this.Terceroes_SupervisorId = new List<Tercero>();
            this.UserAccounts = new List<UserAccount>();
        }
    }
}
