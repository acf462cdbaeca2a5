namespace ERP.Constants.Bancolombia;

/// <summary>Secuencia del envío en el día (encabezado Bancolombia).</summary>
public static class SecuenciaLetras
{
    public static readonly CodNom SecuenciaA = new CodNom("A", "Secuencia a");
}
