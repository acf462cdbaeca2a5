namespace ERP.Constants;

/// <summary>Tipo de grupo de reglas (gruporegla.tipo).</summary>
public static class TipoRegla
{
    public static readonly CodNom Comision = new CodNom("Comision", "Comision");
}
