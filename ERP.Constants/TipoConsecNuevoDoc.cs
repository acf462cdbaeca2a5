namespace ERP.Constants;

public enum TipoConsecNuevoDoc
{
    Anular = 0,
    ExternoPedido = 1,
    ExternoNuevo = 2,
    Historico = 3,
    ConsecAutomatico = 4,
    ConsecFueManual = 5,
    ConceptoCompr = 6,
    NuevoNumeroPrincipal = 7,
    Normal = 8,
    Siguiente = 9,
    Automatico = 10,
    Documento = 11,
    Submit = 12,
    Doc = 13,
    DesdeFechaElab = 14,
    DocConsecutivoConFecha = 15,
    Todos = 16,
    GuardarConsecDocNuevoRequeridoProximoDisponible = 17,
    UsaTipoDoc = 18,
    TipoDoc = 19,
}
