/*
 * Each of the twenty names has its own number, 0 to 19, so converting a stored number back to a
 * name, as ConstantsHelper.GetDescription does, gives exactly one value.
 */
namespace ERP.Constants;

/// <summary>Cómo se asigna el consecutivo al guardar un documento nuevo (DocSaveManager).</summary>
public enum TipoConsecNuevoDoc
{
    /// <summary>
    /// Normal is 0, the value a field of this type holds until it is set.
    /// </summary>
    Normal = 0,
    Anular = 1,
    ExternoPedido = 2,
    ExternoNuevo = 3,
    Historico = 4,
    ConsecAutomatico = 5,
    ConsecFueManual = 6,
    ConceptoCompr = 7,
    NuevoNumeroPrincipal = 8,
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
