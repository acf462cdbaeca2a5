namespace ERP.Constants.Bancolombia;

public static class TipoCuentaBancariaPlanoBanco
{
    public static readonly CodNom AhorrosBancolombia = new CodNom("AhorrosBancolombia", "Ahorros bancolombia");
    public static readonly CodNom CorrienteBancolombia = new CodNom("CorrienteBancolombia", "Corriente bancolombia");
    public static readonly CodNom ContableBancolombia = new CodNom("ContableBancolombia", "Contable bancolombia");
}
