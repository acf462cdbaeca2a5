using System;
using ERP.Entities;

#pragma warning disable
namespace ERP.Integration.EntitiesTrack
{
    /// <summary>
    /// Adds only a nullable IdToDelete to the inherited members. The same shape repeats on the
    /// other Track classes that declare that property.
    /// </summary>
    public class artgrupoctasvigenciaTrack : artgrupoctasvigencia
    {
        public int? IdToDelete { get; set; }
    }
    /// <summary>
    /// Empty subclasses such as this one add nothing, giving a distinct type name over identical
    /// members.
    /// </summary>
    public class conceptoTrack : concepto
    {
    }
    public class ctasingredevTrack : ctasingredev
    {
        public int? IdToDelete { get; set; }
    }
    public class ctasTrack : ctas
    {
        public int? IdToDelete { get; set; }
    }
    public class cuentaTrack : cuenta
    {
    }
    public class grupoctasfideprogramaTrack : grupoctasfideprograma
    {
        public int? IdToDelete { get; set; }
    }
    public class grupoctasTrack : grupoctas
    {
    }
    /// <summary>
    /// Stands alone rather than deriving from an entity, and holds two 64-bit values, RecId and
    /// ctversion.
    /// </summary>
    public class AifSqlCtVersion
    {
        public long RecId { get; set; }
        public long ctversion { get; set; }
    }
    public class ccostoTrack : ccosto
    {
    }
    /// <summary>
    /// Adds a nullable date, two string IDs and a nullable int, named as they stand, to the
    /// inherited documento members.
    /// </summary>
    public class documentoTrack : documento
    {
        public DateTime? fechaven { get; set; }
        public string condipagoID { get; set; }
        public int? plazo { get; set; }
        public string fpagoID { get; set; }
    }
    public class itfpagoTrack : itfpago
    {
    }
    public class tipodocgrupoTrack : tipodocgrupo
    {
    }
    public class tipodocTrack : tipodoc
    {
    }
    public class areadatosTrack : areadatos
    {
        public int? IdToDelete { get; set; }
    }
    public class empresaTrack : empresa
    {
    }
    public class paramconfigTrack : paramconfig
    {
    }
    public class periodosTrack : periodos
    {
        public int? IdToDelete { get; set; }
    }
    public class permisoappTrack : permisoapp
    {
        public int? IdToDelete { get; set; }
    }
    public class permisoTrack : permiso
    {
        public int? IdToDelete { get; set; }
    }
    public class usuarioTrack : usuario
    {
        public int? IdToDelete { get; set; }
    }
    public class categoriagastoTrack : categoriagasto
    {
    }
    public class categoriaproyectoTrack : categoriaproyecto
    {
    }
    public class bodegaTrack : bodega
    {
    }
    public class inventdimcombinacionTrack : inventdimcombinacion
    {
    }
    public class inventdimTrack : inventdim
    {
    }
    public class pdasincrosaldosartTrack : pdasincrosaldosart
    {
    }
    public class presentacionTrack : presentacion
    {
        public int? IdToDelete { get; set; }
    }
    public class condipagoTrack : condipago
    {
    }
    public class fpagoTrack : fpago
    {
    }
    public class pdasaldoscxcTrack : pdasaldoscxc
    {
    }
    public class listprecioTrack : listprecio
    {
    }
    /// <summary>
    /// Carries the most extras here. It adds three Del-suffixed key fields typed string, string and
    /// nullable int, a non-nullable decimal piva that starts at zero, a nombrepres string and
    /// IdToDelete.
    /// </summary>
    public class precioTrack : precio
    {
        public string articuloDelID { get; set; }
        public string listprecioDelID { get; set; }
        public int? presentacionDelID { get; set; }
        public decimal piva { get; set; }
        public string nombrepres { get; set; }
        public int? IdToDelete { get; set; }
    }
    public class artcolorTrack : artcolor
    {
    }
    /// <summary>
    /// Has no base class and no members, unlike every other Track type here.
    /// </summary>
    public class artcombiatributoTrack
    {

    }
    public class artconfiguracionTrack : artconfiguracion
    {
    }
    public class artcostoarticuloTrack : artcostoarticulo
    {
        public int? IdToDelete { get; set; }
    }
    public class artdimvariantearticuloTrack : artdimvariantearticulo
    {

    }
    public class artestiloTrack : artestilo
    {
    }
    public class articulobaseTrack : articulobase
    {
        /// <summary>
        /// Typed long here, while every other IdToDelete property in this file is a nullable int.
        /// </summary>
        public long? IdToDelete { get; set; }
    }
    public class articulorelacionTrack : articulorelacion
    {
    }
    public class articuloTrack : articulo
    {
        /// <summary>
        /// Identifies the row by a string CodigoToDelete instead of a numeric IdToDelete.
        /// </summary>
        public string CodigoToDelete { get; set; }
    }
    public class artkitTrack : artkit
    {
        public int? IdToDelete { get; set; }
    }
    public class arttamanoTrack : arttamano
    {
    }
    public class artatributoTrack : artatributo
    {
    }
    public class artopcionesvalortipoatributoTrack : artopcionesvalortipoatributo
    {
    }
    public class arttipoatributoTrack : arttipoatributo
    {
    }
    /// <summary>
    /// The class name drops part of its base name; it derives from artvaloratributoarticulobase.
    /// </summary>
    public class artvaloratributoTrack : artvaloratributoarticulobase
    {
    }
    public class artvalortextoTrack : artvalortexto
    {
    }
    public class artvalorTrack : artvalor
    {
    }
    public class codbarTrack : codbar
    {
        public int? IdToDelete { get; set; }
    }
    /// <summary>
    /// Capitalized differently from its base grupoimptodetalle and from the other Track names.
    /// SetFriendlyName's name comparison matches the base type, not this one.
    /// </summary>
    public class grupoImptoDetalleTrack : grupoimptodetalle
    {
        public int? IdToDelete { get; set; }
    }
    public class grupoImptoTrack : grupoimpto
    {
        public int? IdToDelete { get; set; }
    }
    public class grupoTrack : grupo
    {
    }
    public class lineaTrack : linea
    {
    }
    public class marcaTrack : marca
    {
    }

    public class artgrupodimarticuloarticuloTrack : artgrupodimarticuloarticulo
    {
    }
    public class artgrupodimarticuloconfigTrack : artgrupodimarticuloconfig
    {
    }
    public class artgrupodimarticuloTrack : artgrupodimarticulo
    {
    }

    public class artgrupodimalmacenamientoarticuloTrack : artgrupodimalmacenamientoarticulo
    {
    }
    public class artgrupodimalmacenamientoconfigTrack : artgrupodimalmacenamientoconfig
    {
    }
    public class artgrupodimalmacenamientoTrack : artgrupodimalmacenamiento
    {
    }

    public class artgrupodimseguimientoarticuloTrack : artgrupodimseguimientoarticulo
    {
    }
    public class artgrupodimseguimientoconfigTrack : artgrupodimseguimientoconfig
    {
    }
    public class artgrupodimseguimientoTrack : artgrupodimseguimiento
    {
    }

    /// <summary>
    /// The last three classes each add only IdToDelete.
    /// </summary>
    public class artspromoTrack : artspromo
    {
        public int? IdToDelete { get; set; }
    }
    public class condicionpromoTrack : condicionpromo
    {
        public int? IdToDelete { get; set; }
    }
    public class grupopromoTrack : grupopromo
    {
        public int? IdToDelete { get; set; }
    }
}
