namespace ERP.Constants;

/// <summary>Concepto de nota débito, como número de CommonElements.ConceptoNotaToConceptoDebito (3 = cambio del valor).</summary>
public enum ConceptoNotaDebito
{
    CORRECCION_CUENTAS_POR_COBRAR = 3,
}
