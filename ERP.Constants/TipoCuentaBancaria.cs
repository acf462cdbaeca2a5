namespace ERP.Constants;

/// <summary>Tipo de cuenta bancaria del tercero (tercero.tipoctabanco).</summary>
public static class TipoCuentaBancaria
{
    public static readonly CodNom Ahorros = new CodNom("Ahorros", "Ahorros");
    public static readonly CodNom Corriente = new CodNom("Corriente", "Corriente");
}
