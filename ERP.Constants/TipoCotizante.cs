namespace ERP.Constants;

/// <summary>Tipo de cotizante PILA (contrato.tipocotizante); el código es el número PILA sin ceros a la izquierda, como lo compara PILAFlatFileGenerator.</summary>
public static class TipoCotizante
{
    public static readonly CodNom Dependiente = new CodNom("1", "Dependiente");
    public static readonly CodNom AprendiSenaProductiva = new CodNom("19", "Aprendices del SENA en etapa productiva");
    public static readonly CodNom AprendSenaLectiva = new CodNom("12", "Aprendices del SENA en etapa lectiva");
    public static readonly CodNom BeneficiarioUPC = new CodNom("40", "Beneficiario UPC adicional");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { Dependiente, AprendiSenaProductiva, AprendSenaLectiva, BeneficiarioUPC };
}
