namespace ERP.Constants;

/// <summary>Constantes de los modelos de integración.</summary>
public static class IntegrationModelConstans
{
    /// <summary>Sentido de la integración.</summary>
    public static class Direction
    {
        public const string GET = "GET";
    }
}
