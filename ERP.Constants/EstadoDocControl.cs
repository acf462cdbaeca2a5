namespace ERP.Constants;

/// <summary>Estados con que se controla un documento leído como número (DocumentResult.Estado).</summary>
public static class EstadoDocControl
{
    public const int Aprobado = (int)EstadoDocumento.Aprobado;
}
