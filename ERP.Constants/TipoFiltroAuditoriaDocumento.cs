/*
 * Enumerates document-audit filters with explicit values 0 to 5, one for each kind of pending or
 * inconsistent document.
 */
namespace ERP.Constants;

/// <summary>Filtro de la auditoría de documentos.</summary>
public enum TipoFiltroAuditoriaDocumento
{
    DocumentosSinContabilizacion = 0,
    DocumentosSinProcesar = 1,
    DocumentosDebitoCreditoDesigual = 2,
    DocumentosSinRegistrarInventario = 3,
    DocumentosRecosteados = 4,
    DocumentosReprocesar = 5,
}
