namespace ERP.Constants;

/// <summary>Tipo de línea del ítem (itart.tipoit): 0 ítem normal, 1 agrupación (línea padre de otras por ordenpadre), 3 título (no entra en los totales, como trata 005 SalesDocument).</summary>
public static class TipoItartEnum
{
    public const int Itart = 0;
    public const int Agrupacion = 1;
    public const int Titulo = 3;
}
