/*
 * Holds one documento row: a wide record of header data, state fields, amounts and references,
 * with navigations to the rows it points at and collections of the item rows that point at it. A
 * newly built instance always starts with every collection empty and non-null, and every
 * navigation null until set or loaded. Scalar keys sit beside navigations, often with the same
 * type as the target's key, such as bodegaID and bodega.codigo or chequeid and cheque.id. Several
 * targets are reached through more than one navigation of the same type.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table documento of the ERP database.</summary>
    public partial class documento
    {
        /// <summary>
        /// Each HashSet starts empty, so a caller can add items, related documents or payments to a
        /// new document without a null check. Replacing a collection through its setter can still
        /// make it null.
        /// </summary>
        public documento()
        {
            docrelahijos1 = new HashSet<documento>();
            enviodocumento = new HashSet<enviodocumento>();
            flujodocs = new HashSet<flujodoc>();
            itartimptos = new HashSet<itartimpto>();
            itarts = new HashSet<itart>();
            itcontabs = new HashSet<itcontab>();
            itcontabsdocrela = new HashSet<itcontab>();
            itemscambios = new HashSet<itemscambio>();
            itfpagos = new HashSet<itfpago>();
            itfpagosdocrela = new HashSet<itfpago>();
            itnomis = new HashSet<itnomi>();
            ittrans = new HashSet<ittran>();
        }

        public int id { get; set; }
        public string agente { get; set; }
        public string anulable { get; set; }
        /// <summary>
        /// anulado is a plain bool that reads false until set, while the apropedcarte and
        /// apropedcomer flags below are nullable and keep null apart from false.
        /// </summary>
        public bool anulado { get; set; }
        public bool? apropedcarte { get; set; }
        public bool? apropedcomer { get; set; }
        /// <summary>
        /// areadatosID is nullable and carries the areadatos navigation, while areaID is a
        /// non-nullable int with no navigation and reads 0 when unset.
        /// </summary>
        public int? areadatosID { get; set; }
        public int areaID { get; set; }
        /// <summary>
        /// añogen and mesgen are ints that read 0 when never set, unlike the DateTime fields.
        /// </summary>
        public int añogen { get; set; }
        public string bodega2ID { get; set; }
        public string bodegaID { get; set; }
        public decimal bolsas { get; set; }
        public string calculan { get; set; }
        public string canastas { get; set; }
        public string ccostoID { get; set; }
        /// <summary>
        /// Nullable int, the same type as cheque.id, and paired by name with the cheque navigation,
        /// so null means no cheque.
        /// </summary>
        public int? chequeid { get; set; }
        /// <summary>
        /// A short, like estadofe, while estado and the other state fields are ints.
        /// </summary>
        public short clasedocrecepcionordencompra { get; set; }
        public string cobradorID { get; set; }
        public string conceptoID { get; set; }
        public string consecutivo { get; set; }
        public string consignacion { get; set; }
        public string datosextra { get; set; }
        public string depto { get; set; }
        /// <summary>
        /// The four numbered descuento fields and descuentofac are non-nullable decimals that read
        /// 0 when unset.
        /// </summary>
        public decimal descuento1 { get; set; }
        public decimal descuento2 { get; set; }
        public decimal descuento3 { get; set; }
        public decimal descuento4 { get; set; }
        public decimal descuentofac { get; set; }
        public bool despachodirecto { get; set; }
        public int? devolcausalID { get; set; }
        public string direccion { get; set; }
        public string dispositivoLlave { get; set; }
        /// <summary>
        /// Points at another documento through the same int type as id, and is paired by name with
        /// the docrela1 navigation. docrelahijos1 holds the opposite side, the documents whose
        /// docrela1 is this one.
        /// </summary>
        public int? docrela1ID { get; set; }
        public int empresaID { get; set; }
        public int estado { get; set; }
        public int estadoadicional { get; set; }
        public short estadofe { get; set; }
        public string estadofludoc { get; set; }
        public string estadohistorico { get; set; }
        public string estadolocal { get; set; }
        public int estadoproceso { get; set; }
        /// <summary>
        /// The non-nullable DateTime fields read DateTime.MinValue when never set, while the
        /// nullable ones such as fecha1, fechaentrega and fecharecibe stay null and can be told
        /// apart from a real date.
        /// </summary>
        public DateTime fecentreal { get; set; }
        public DateTime fecha { get; set; }
        public DateTime? fecha1 { get; set; }
        public DateTime? fecha2 { get; set; }
        public DateTime fechaent { get; set; }
        public DateTime? fechaentrega { get; set; }
        public DateTime? fechaestado { get; set; }
        public DateTime? fechafludoc { get; set; }
        public DateTime fechaimp { get; set; }
        public DateTime fechaordencom { get; set; }
        public DateTime? fecharecibe { get; set; }
        public DateTime fechavence { get; set; }
        public DateTime fecsist { get; set; }
        public int? fideprogramaID { get; set; }
        /// <summary>
        /// FormaPagoID is a nullable int, while fpagoID below is a string, so the two are separate
        /// fields.
        /// </summary>
        public int? FormaPagoID { get; set; }
        public bool? forzarNumeracion { get; set; }
        public string fpagoID { get; set; }
        public string geocoordenadas { get; set; }
        /// <summary>
        /// Nullable long, so a document with no external id holds null rather than 0.
        /// </summary>
        public long? idexterno { get; set; }
        public bool? imputado { get; set; }
        public bool? inventariado { get; set; }
        public string lattitud { get; set; }
        public string legaliza1 { get; set; }
        public string listprecioID { get; set; }
        public DateTime? logfecreo { get; set; }
        public DateTime? logfecreopkt { get; set; }
        public DateTime? logfemodi { get; set; }
        public string logpcname { get; set; }
        public string logpcnamemodi { get; set; }
        public string logusucreo { get; set; }
        public string logusumodi { get; set; }
        public string longitud { get; set; }
        public string lugarentrega { get; set; }
        public int mesgen { get; set; }
        public string meta { get; set; }
        public string monedaext { get; set; }
        public int nroimpre { get; set; }
        public string numero { get; set; }
        public string numexterno { get; set; }
        public int numimpre { get; set; }
        public string observac { get; set; }
        public string observac2 { get; set; }
        public string observacfac { get; set; }
        public string observalegaliza { get; set; }
        /// <summary>
        /// Non-nullable int, so a document with no original reads 0.
        /// </summary>
        public int originalID { get; set; }
        public bool pendiente { get; set; }
        public int periodoID { get; set; }
        public decimal? peso { get; set; }
        public DateTime phora { get; set; }
        public int? planientregaID { get; set; }
        public string plazoadd { get; set; }
        public string plazoind { get; set; }
        public string plazomed { get; set; }
        public string plazoxmedref { get; set; }
        public string poblado { get; set; }
        public string poblado2 { get; set; }
        public bool preconiva { get; set; }
        public string prefijo { get; set; }
        /// <summary>
        /// pretefte, preteica and preteiva are decimals that read 0 until set.
        /// </summary>
        public decimal pretefte { get; set; }
        public decimal preteica { get; set; }
        public decimal preteiva { get; set; }
        public int prioridad { get; set; }
        public string pseudoconsec { get; set; }
        public decimal puntos { get; set; }
        /// <summary>
        /// refnumero1 to refnumero5 are five numbered string slots that run parallel to reftipodoc1
        /// to reftipodoc5 below.
        /// </summary>
        public string refnumero1 { get; set; }
        public string refnumero2 { get; set; }
        public string refnumero3 { get; set; }
        public string refnumero4 { get; set; }
        public string refnumero5 { get; set; }
        public string refordencom { get; set; }
        public string refordenpref { get; set; }
        public string refseccion { get; set; }
        public string reftipodoc1 { get; set; }
        public string reftipodoc2 { get; set; }
        public string reftipodoc3 { get; set; }
        public string reftipodoc4 { get; set; }
        public string reftipodoc5 { get; set; }
        public string repvendID { get; set; }
        public bool? revisado { get; set; }
        public bool separacionconfirmada { get; set; }
        public bool? sincfox { get; set; }
        public bool sincronizado { get; set; }
        public string sistemaorigen { get; set; }
        public string subzona { get; set; }
        public string sucursal { get; set; }
        public string sucursalref1 { get; set; }
        public string sucursalref2 { get; set; }
        /// <summary>
        /// tarete_ivaID, taretecreeID and tareteID each sit beside a tarete navigation, named
        /// tareteiva, taretecree and tarete.
        /// </summary>
        public string tarete_ivaID { get; set; }
        public string taretecreeID { get; set; }
        public string tareteID { get; set; }
        public string taricaID { get; set; }
        /// <summary>
        /// tasacambiof is a nullable decimal, while tasacambioID is a string.
        /// </summary>
        public decimal? tasacambiof { get; set; }
        public string tasacambioID { get; set; }
        /// <summary>
        /// tercero2ID, terceroID and terceroID1 are strings, and the document has four tercero
        /// navigations: tercero, tercero1, cobrador and vendedor.
        /// </summary>
        public string tercero2ID { get; set; }
        public string terceroID { get; set; }
        public string terceroID1 { get; set; }
        public string tipo { get; set; }
        public string tipodocID { get; set; }
        public string tiporeferido { get; set; }
        public decimal? totalcajas { get; set; }
        public decimal? totalvarios { get; set; }
        public int usuariofludocid { get; set; }
        public string usuariofludocnombre { get; set; }
        public decimal valorcheque { get; set; }
        public decimal valorflete { get; set; }
        public string vendedorID { get; set; }
        /// <summary>
        /// A byte array that stays null until it is set.
        /// </summary>
        public byte[] versionfila { get; set; }
        public string viapago { get; set; }
        public decimal vrbomberil { get; set; }
        public decimal vrdifcontabmanual { get; set; }
        /// <summary>
        /// The vr amounts are non-nullable decimals that read 0 on a new instance, except vrsaldo,
        /// vringresoredepunto and vrbono, which are nullable and keep null apart from 0.
        /// </summary>
        public decimal vrdto { get; set; }
        public decimal vrdtoglobal { get; set; }
        public decimal vrexcento { get; set; }
        public decimal vrfletes { get; set; }
        public decimal vrgravado { get; set; }
        public decimal vrimpbolsa { get; set; }
        public decimal vripocon { get; set; }
        public decimal vriva { get; set; }
        public decimal vrretecree { get; set; }
        public decimal vrretef { get; set; }
        public decimal vrretei { get; set; }
        public decimal vrreteic { get; set; }
        /// <summary>
        /// Nullable, so an unset saldo is null and distinct from a saldo of 0.
        /// </summary>
        public decimal? vrsaldo { get; set; }
        public decimal vrsubtotal { get; set; }
        public decimal vrtotal { get; set; }
        public decimal vrtotalextranjero { get; set; }
        /// <summary>
        /// A string, the same type as ciudad.codigo, while ciudad.id is a long.
        /// </summary>
        public string ciudadID { get; set; }
        /// <summary>
        /// The cobro and envio address keys are nullable longs, the same type as
        /// direccionpostal.id, and each is paired by name with its own direccionpostal navigation.
        /// </summary>
        public long? direccionpostalcobroID { get; set; }
        public long? direccionpostalenvioID { get; set; }
        /// <summary>
        /// The two infocontacto keys follow the same pattern, one for cobro and one for envio.
        /// </summary>
        public long? infocontactocobroID { get; set; }
        public long? infocontactoenvioID { get; set; }
        public string paisID { get; set; }
        public int? placaID { get; set; }
        public int? planentregaID { get; set; }
        public int? precioID { get; set; }
        /// <summary>
        /// Each navigation is virtual, so a subclass can override it, and it holds null until a
        /// caller sets it or it is loaded.
        /// </summary>
        public virtual areadatos areadatos { get; set; }
        public virtual bodega bodega { get; set; }
        public virtual ccosto ccosto { get; set; }
        public virtual cheque cheque { get; set; }
        public virtual ciudad ciudad { get; set; }
        public virtual tercero cobrador { get; set; }
        public virtual devolcausal devolcausal { get; set; }
        /// <summary>
        /// Both navigations have the type direccionpostal, so each must be mapped to its own key
        /// column rather than found by type alone.
        /// </summary>
        public virtual direccionpostal direccionpostalcobro { get; set; }
        public virtual direccionpostal direccionpostalenvio { get; set; }
        public virtual documento docrela1 { get; set; }
        public virtual ICollection<documento> docrelahijos1 { get; set; }
        public virtual empresa empresa { get; set; }
        public virtual ICollection<enviodocumento> enviodocumento { get; set; }
        public virtual fideprograma fideprograma { get; set; }
        public virtual ICollection<flujodoc> flujodocs { get; set; }
        public virtual infocontacto infocontactocobro { get; set; }
        public virtual infocontacto infocontactoenvio { get; set; }
        public virtual ICollection<itartimpto> itartimptos { get; set; }
        public virtual ICollection<itart> itarts { get; set; }
        /// <summary>
        /// itcontabs and itcontabsdocrela hold the same item type through two separate
        /// relationships, so one itcontab can appear in either or both depending on which of its
        /// keys names this document.
        /// </summary>
        public virtual ICollection<itcontab> itcontabs { get; set; }
        public virtual ICollection<itcontab> itcontabsdocrela { get; set; }
        public virtual ICollection<itemscambio> itemscambios { get; set; }
        /// <summary>
        /// itfpagos and itfpagosdocrela repeat that pattern for itfpago.
        /// </summary>
        public virtual ICollection<itfpago> itfpagos { get; set; }
        public virtual ICollection<itfpago> itfpagosdocrela { get; set; }
        public virtual ICollection<itnomi> itnomis { get; set; }
        public virtual ICollection<ittran> ittrans { get; set; }
        public virtual listprecio listprecio { get; set; }
        public virtual pais pais { get; set; }
        /// <summary>
        /// Paired by name with the nullable periodonomiID declared further down.
        /// </summary>
        public virtual periodonomi periodonomi { get; set; }
        public virtual placa placa { get; set; }
        public virtual alca planentrega { get; set; }
        public virtual planientrega planientrega { get; set; }
        public virtual precio precio { get; set; }
        /// <summary>
        /// Three navigations share the type tarete, and each pairs by name with its own string key.
        /// </summary>
        public virtual tarete tarete { get; set; }
        public virtual tarete taretecree { get; set; }
        public virtual tarete tareteiva { get; set; }
        public virtual tarica tarica { get; set; }
        /// <summary>
        /// tercero, tercero1, cobrador and vendedor all have the type tercero, so each needs its
        /// own key column: terceroID, terceroID1, cobradorID and vendedorID by name.
        /// </summary>
        public virtual tercero tercero { get; set; }
        public virtual tercero tercero1 { get; set; }
        public virtual tipodoc tipodoc { get; set; }
        public virtual tercero vendedor { get; set; }
        public decimal vribuaicui { get; set; }
        public decimal? vringresoredepunto { get; set; }
        public decimal? vrbono { get; set; }
        public bool facturaobsequio { get; set; }
        public int estadofactuprog { get; set; }
        /// <summary>
        /// Created by a property initializer instead of in the constructor. Both run on
        /// construction, so the collection is never null on a new instance.
        /// </summary>
        public virtual ICollection<itimptorete> itimptoretes { get; set; } = new HashSet<itimptorete>();
        public int? periodonomiID { get; set; }
        /// <summary>
        /// Nullable Guid, so no turnocaja means null, and it is paired with the turnocaja
        /// navigation below.
        /// </summary>
        public Guid? turnocajaID { get; set; }
        /// <summary>
        /// Paired with the string conceptoID, the same type as concepto.codigo.
        /// </summary>
        public virtual concepto concepto { get; set; }
        public virtual turnocaja turnocaja { get; set; }
    }
}
