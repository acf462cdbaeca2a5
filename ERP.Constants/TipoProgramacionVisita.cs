namespace ERP.Constants;

/// <summary>Tipo de programación de una visita de la ruta del vendedor (rutavendet.tipoprogramacion).</summary>
public static class TipoProgramacionVisita
{
    public static readonly CodNom UnaVez = new CodNom("UnaVez", "Una vez");
}
