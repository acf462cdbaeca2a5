namespace ERP.Constants;

/// <summary>Tipo de cuenta bancaria del tercero (tercero.tipoctabanco): "A" ahorros (como la escribe la integración AX), "C" corriente.</summary>
public static class TipoCuentaBancaria
{
    public static readonly CodNom Ahorros = new CodNom("A", "Ahorros");
    public static readonly CodNom Corriente = new CodNom("C", "Corriente");
}
