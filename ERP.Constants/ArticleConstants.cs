namespace ERP.Constants;

/// <summary>Constantes de artículos.</summary>
public static class ArticleConstants
{
    /// <summary>Tipo de código de artículo que afecta las listas de precios (el número se guarda como tipo).</summary>
    public enum ArticuloTiposCodigosAfectaListas
    {
        lineaTipo = 0,
    }
}
