namespace ERP.Constants;

/// <summary>Monedas de la factura electrónica (código ISO 4217).</summary>
public static class MonedasExtranjeras
{
    public static readonly CodNom COP = new CodNom("COP", "Peso colombiano");
    public static readonly CodNom USD = new CodNom("USD", "Dólar estadounidense");
}
