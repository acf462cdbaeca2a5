namespace ERP.Constants.Bancolombia;

public static class ClaseTransaccionPlanoBanco
{
    public static readonly CodNom PagoNomina = new CodNom("PagoNomina", "Pago nomina");
}
