/*
 * Three local document states as CodNom pairs; each stored code is the field name as a literal,
 * and the display name splits it into lowercase words.
 */
namespace ERP.Constants;

/// <summary>Estado local de un documento del móvil.</summary>
public static class EstadosDocLocales
{
    public static readonly CodNom ErrorDeComunicacion = new CodNom("ErrorDeComunicacion", "Error de comunicacion");
    public static readonly CodNom NoProcesadoEnServidor = new CodNom("NoProcesadoEnServidor", "No procesado en servidor");
    public static readonly CodNom NoEmitidoElectronicamente = new CodNom("NoEmitidoElectronicamente", "No emitido electronicamente");
}
