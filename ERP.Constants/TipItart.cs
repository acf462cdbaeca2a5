namespace ERP.Constants;

/// <summary>Tipo de línea del ítem (itart.tipoit): 0 = ítem normal.</summary>
public enum TipItart
{
    Normal = 0,
}
