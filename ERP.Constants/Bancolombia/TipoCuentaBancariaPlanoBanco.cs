namespace ERP.Constants.Bancolombia;

/// <summary>Tipo de cuenta en el archivo plano de pagos Bancolombia (campo de 1 carácter).</summary>
public static class TipoCuentaBancariaPlanoBanco
{
    public static readonly CodNom AhorrosBancolombia = new CodNom("S", "Ahorros bancolombia");
    public static readonly CodNom CorrienteBancolombia = new CodNom("D", "Corriente bancolombia");
    public static readonly CodNom ContableBancolombia = new CodNom("ContableBancolombia", "Contable bancolombia");
}
