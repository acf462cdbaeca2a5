namespace ERP.Constants;

/// <summary>Tipo de línea del ítem (itart.tipoit): 1 = línea padre (kit).</summary>
public enum TipoItart
{
    PADRE = 1,
}
