namespace ERP.Constants.Bancolombia;

public static class TipoDocumentoPlanoBanco
{
    public static readonly CodNom Ninguno = new CodNom("Ninguno", "Ninguno");
    public static readonly CodNom Cedula = new CodNom("Cedula", "Cedula");
    public static readonly CodNom CedulaExtranjeria = new CodNom("CedulaExtranjeria", "Cedula extranjeria");
    public static readonly CodNom Nit = new CodNom("Nit", "Nit");
    public static readonly CodNom Pasaporte = new CodNom("Pasaporte", "Pasaporte");
    public static readonly CodNom TarjetaIdentidad = new CodNom("TarjetaIdentidad", "Tarjeta identidad");
}
