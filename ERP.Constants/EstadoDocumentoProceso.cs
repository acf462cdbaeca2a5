namespace ERP.Constants;

/// <summary>Estado de proceso de un documento integrado; se guarda también como estado del documento.</summary>
public enum EstadoDocumentoProceso
{
    Cerrado = EstadoDocumento.Cerrado,
}
