namespace ERP.Constants.Bancolombia;

public static class SecuenciaLetras
{
    public static readonly CodNom SecuenciaA = new CodNom("SecuenciaA", "Secuencia a");
}
