namespace ERP.Constants.CEDI;

/// <summary>Tipo de línea del ítem (itart.tipoit): 0 = ítem normal.</summary>
public enum TipoIt
{
    Normal = 0,
}
