namespace ERP.Constants.DataModel;

/// <summary>
/// Constantes del modelo de datos de la API web (010): modo de exportación y formato del resultado.
/// Los controladores las leen con los alias <c>K</c> y <c>ModelConstants</c>.
/// </summary>
public static class Constants
{
    /// <summary>Modo de exportación simple (ExportReportWraper.Create).</summary>
    public const string SIMPLE = "SIMPLE";

    /// <summary>Formato CSV del resultado exportado (ExportResult.Result).</summary>
    public const string CSV = "CSV";
}
