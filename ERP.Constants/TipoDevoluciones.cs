namespace ERP.Constants;

/// <summary>Concepto de corrección de una nota crédito (código DIAN).</summary>
public enum TipoDevoluciones
{
    NOTA_CREDITO_PARCIAL = 1,
    AJUSTE_A_LO_FACTURADO_POR_PRECIO = 4,
}
