namespace ERP.Constants;

/// <summary>Identificadores de parámetros de configuración (paramconfig.id).</summary>
public static class ParametersCodes
{
    public const string ConfiguracionContableProgramaFidelizacion = "ConfiguracionContableProgramaFidelizacion";
}
