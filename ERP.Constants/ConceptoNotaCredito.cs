namespace ERP.Constants;

/// <summary>Concepto de nota crédito, como número de CommonElements.ConceptoNotaToConceptoCredito (2 = anulación de factura electrónica).</summary>
public enum ConceptoNotaCredito
{
    ANULACION = 2,
}
