namespace ERP.Constants;

/// <summary>Tipo de cambio en el detalle (ítems) de un documento.</summary>
public enum DetailChangeType
{
    Deleting = 0,
    Adding = 1,
    Added = 2,
    Removed = 3,
    Add = 4,
    Remove = 5,
}
