namespace ERP.Constants;

/// <summary>Calificación de cartera del cliente.</summary>
public static class CalificacionesCartera
{
    public static readonly CodNom Excelente = new CodNom("Excelente", "Excelente");
}
