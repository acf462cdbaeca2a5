namespace ERP.Constants.Bancolombia;

/// <summary>Tipo de documento de identificación en el archivo plano de pagos Bancolombia (campo de 1 carácter).</summary>
public static class TipoDocumentoPlanoBanco
{
    public static readonly CodNom Ninguno = new CodNom(" ", "Ninguno");
    public static readonly CodNom Cedula = new CodNom("1", "Cedula");
    public static readonly CodNom CedulaExtranjeria = new CodNom("2", "Cedula extranjeria");
    public static readonly CodNom Nit = new CodNom("3", "Nit");
    public static readonly CodNom Pasaporte = new CodNom("5", "Pasaporte");
    public static readonly CodNom TarjetaIdentidad = new CodNom("4", "Tarjeta identidad");
}
