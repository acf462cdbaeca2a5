namespace ERP.Constants.Bancolombia;

/// <summary>Tipo de transacción en el archivo plano de pagos Bancolombia.</summary>
public static class TipoTransaccionPlanoBanco
{
    public static readonly CodNom PagoPorVentanilla = new CodNom("PagoPorVentanilla", "Pago por ventanilla");
}
