namespace ERP.Constants.Bancolombia;

/// <summary>Clase de transacción del encabezado del archivo plano Bancolombia (3 caracteres).</summary>
public static class ClaseTransaccionPlanoBanco
{
    public static readonly CodNom PagoNomina = new CodNom("225", "Pago nomina");
}
