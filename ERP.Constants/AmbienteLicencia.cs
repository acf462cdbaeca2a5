namespace ERP.Constants;

/// <summary>Ambiente de la licencia.</summary>
public static class AmbienteLicencia
{
    public static readonly CodNom NoDefinido = new CodNom("NoDefinido", "No definido");
    public static readonly CodNom Produccion = new CodNom("Produccion", "Produccion");
    public static readonly CodNom Desarrollo = new CodNom("Desarrollo", "Desarrollo");
    public static readonly CodNom Pruebas = new CodNom("Pruebas", "Pruebas");
    public static readonly CodNom Stage = new CodNom("Stage", "Stage");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { NoDefinido, Produccion, Desarrollo, Pruebas, Stage };
}
