namespace ERP.Constants;

/// <summary>Tipo de ítem (itart.tipoit).</summary>
public enum TipItart
{
    Normal = 0,
}
