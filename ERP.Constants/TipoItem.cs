namespace ERP.Constants;

public enum TipoItem
{
    ARTICULOKIT = 0,
}
