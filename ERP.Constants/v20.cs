namespace ERP.Constants;

/// <summary>Versión 2.0 de la API web (010).</summary>
public static class v20
{
    /// <summary>Grupos de la documentación de la API (ApiExplorerSettings.GroupName).</summary>
    public static class Groups
    {
        public const string ROUTES = "ROUTES";
        public const string AUTORIZACIONES = "AUTORIZACIONES";
        public const string DOCUMENTOS = "DOCUMENTOS";
        public const string CONFIGS = "CONFIGS";
    }
}
