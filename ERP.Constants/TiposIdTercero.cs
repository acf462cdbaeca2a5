/*
 * Lists the identification classes a third party can have as shared CodNom fields, each pairing a
 * code with a lowercase, space-split label. Every code repeats its member name except
 * CedulaCiudadania's, which is the single letter C.
 */
namespace ERP.Constants;

/// <summary>Clases de identificación del tercero (tercero.claseid). "C" (cédula) es la clase con que las integraciones crean clientes.</summary>
public static class TiposIdTercero
{
    public static readonly CodNom Nit = new CodNom("Nit", "Nit");
    public static readonly CodNom NitExtranjeria = new CodNom("NitExtranjeria", "Nit extranjeria");
    public static readonly CodNom CedulaExtranjeria = new CodNom("CedulaExtranjeria", "Cedula extranjeria");
    public static readonly CodNom RegistroCivilNacimiento = new CodNom("RegistroCivilNacimiento", "Registro civil nacimiento");
    public static readonly CodNom TarjetaIdentidad = new CodNom("TarjetaIdentidad", "Tarjeta identidad");
    /// <summary>
    /// "C" is the only short code here, so a lookup by code for this class must use the letter, not
    /// CedulaCiudadania.
    /// </summary>
    public static readonly CodNom CedulaCiudadania = new CodNom("C", "Cedula ciudadania");
    /// <summary>
    /// The label is derived mechanically from the member name, so it reads "Soc1extranjero sint
    /// nit"; the code keeps the member's exact spelling.
    /// </summary>
    public static readonly CodNom Soc1ExtranjeroSintNitEnColombia = new CodNom("Soc1ExtranjeroSintNitEnColombia", "Soc1extranjero sint nit en colombia");
    public static readonly CodNom Pasaporte = new CodNom("Pasaporte", "Pasaporte");
    public static readonly CodNom PermisoProteccionTemporal = new CodNom("PermisoProteccionTemporal", "Permiso proteccion temporal");
    public static readonly CodNom Nuip = new CodNom("Nuip", "Nuip");
    public static readonly CodNom CodigoInterno = new CodNom("CodigoInterno", "Codigo interno");
    public static readonly CodNom TarjetaExtranjeria = new CodNom("TarjetaExtranjeria", "Tarjeta extranjeria");
    public static readonly CodNom DocumentoIdentificacionExtranjero = new CodNom("DocumentoIdentificacionExtranjero", "Documento identificacion extranjero");
    public static readonly CodNom PermisoEspecial = new CodNom("PermisoEspecial", "Permiso especial");
    /// <summary>
    /// Capitalized parts of a member name lose their spacing in the label, giving "Nitde otro pais"
    /// here and Rut, Ruc and Dni below.
    /// </summary>
    public static readonly CodNom NITDeOtroPais = new CodNom("NITDeOtroPais", "Nitde otro pais");
    public static readonly CodNom CarneDiplomatico = new CodNom("CarneDiplomatico", "Carne diplomatico");
    public static readonly CodNom SalvoConductoPermanencia = new CodNom("SalvoConductoPermanencia", "Salvo conducto permanencia");
    public static readonly CodNom RUT = new CodNom("RUT", "Rut");
    public static readonly CodNom RUC = new CodNom("RUC", "Ruc");
    public static readonly CodNom DNI = new CodNom("DNI", "Dni");
    /// <summary>
    /// ErrorIdentificacion is an ordinary entry with its own code, listed alongside the real
    /// classes.
    /// </summary>
    public static readonly CodNom ErrorIdentificacion = new CodNom("ErrorIdentificacion", "Error identificacion");
}
