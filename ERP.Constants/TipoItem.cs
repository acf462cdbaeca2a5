namespace ERP.Constants;

/// <summary>Tipo de línea del ítem (itart.tipoit): 1 = artículo kit (línea padre).</summary>
public enum TipoItem
{
    ARTICULOKIT = 1,
}
