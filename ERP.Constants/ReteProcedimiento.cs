namespace ERP.Constants;

/// <summary>Procedimiento de retención en la fuente (columna procedimiento): 1 = procedimiento 1, mensual.</summary>
public static class ReteProcedimiento
{
    public const int Mensualmente = 1;
}
