namespace ERP.Constants.Bancolombia;

public static class TipoTransaccionPlanoBanco
{
    public static readonly CodNom PagoPorVentanilla = new CodNom("PagoPorVentanilla", "Pago por ventanilla");
}
