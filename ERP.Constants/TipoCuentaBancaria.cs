namespace ERP.Constants;

public static class TipoCuentaBancaria
{
    public static readonly CodNom Ahorros = new CodNom("Ahorros", "Ahorros");
    public static readonly CodNom Corriente = new CodNom("Corriente", "Corriente");
}
