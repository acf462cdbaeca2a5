namespace ERP.Constants;

public static class TipoCotizante
{
    public static readonly CodNom Dependiente = new CodNom("Dependiente", "Dependiente");
    public static readonly CodNom AprendiSenaProductiva = new CodNom("AprendiSenaProductiva", "Aprendi sena productiva");
    public static readonly CodNom AprendSenaLectiva = new CodNom("AprendSenaLectiva", "Aprend sena lectiva");
    public static readonly CodNom Nombre = new CodNom("Nombre", "Nombre");
    public static readonly CodNom BeneficiarioUPC = new CodNom("BeneficiarioUPC", "Beneficiario upc");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { Dependiente, AprendiSenaProductiva, AprendSenaLectiva, Nombre, BeneficiarioUPC };
}
